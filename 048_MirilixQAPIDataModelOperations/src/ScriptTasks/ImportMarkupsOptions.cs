/*
 * Holds a list of markup file names and joins them into one parameter string, with each name in
 * double quotes and separated by a comma and a space.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class ImportMarkupsOptions : OperationOptions
    {
        private List<string> _markupFileNames = null;
        public List<string> MarkupFileNames 
        {
            get { return _markupFileNames; }
            set { _markupFileNames = value; }
        }

        public override string ToParamString()
        {
            string results = string.Empty;
            StringBuilder bufferWriter = new StringBuilder(0);
            // A null list and an empty list both produce an empty string, the empty list because
            // the loop never runs.
            if (MarkupFileNames == null)
            {
                return string.Empty;
            }

            List<string>.Enumerator enumerator = MarkupFileNames.GetEnumerator();
            int counter = 0;

            while (enumerator.MoveNext())
            {                
                string result = enumerator.Current;    

                // The counter marks the first name so that no separator comes before it. The names
                // a.xml and b.xml give "a.xml", "b.xml".
                if (counter == 0)
                {
                    bufferWriter.Append(@"""" + result + @"""");
                }
                else
                {
                    bufferWriter.Append(@", " + @"""" + result + @"""");
                }
                counter++;
            }
            results = bufferWriter.ToString();
            return results;
        }


    }
}
