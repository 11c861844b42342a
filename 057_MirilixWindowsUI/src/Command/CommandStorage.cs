/*
 * Keeps one process-wide table that maps command names to ICommand objects, plus a value converter
 * that lets XAML bindings fetch a command from that table by name. Commands must be added to the
 * Commands dictionary before a binding evaluates, because the converter only reads it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Input;

namespace Mirilix.Windows.UI.Command
{
    public class CommandStorage
    {
        /// <summary>
        /// Static, so every caller and every converter shares one table; setting a name again
        /// through the indexer replaces the earlier command, while Add with an existing name
        /// throws.
        /// </summary>
        private static Dictionary<string, ICommand> m_oCommands = new Dictionary<string, ICommand>();

        public static Dictionary<string, ICommand> Commands => m_oCommands;
    }

    public class CommandStorageAccessConverter : IValueConverter
    {
        /// <summary>
        /// Builds a new converter on each access; the converter holds no state, so any instance
        /// gives the same result.
        /// </summary>
        public static CommandStorageAccessConverter Instance => new CommandStorageAccessConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value is ignored and the name comes only from ConverterParameter, so
            // ConverterParameter=Save looks up the key "Save".
            if (parameter is string strName)
            {
                ICommand oCommand;
                if (CommandStorage.Commands.TryGetValue(strName, out oCommand))
                {
                    return oCommand;
                }
            }

            // A non-string parameter or an unregistered name gives null, so the target simply gets
            // no command.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
