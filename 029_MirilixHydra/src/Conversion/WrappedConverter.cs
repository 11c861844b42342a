/*
 * Wraps an IConverter so that no call into it can throw: every member forwards to the inner
 * converter and turns any exception into null for lists and strings or false for flags, while
 * Dispose simply swallows it. Deriving from MarshalByRefObject lets the wrapper be used by
 * reference across application domain boundaries. Callers therefore treat null or false as
 * failure, and cannot tell a failed call from a real false answer.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Hydra.Conversion
{
    public class WrappedConverter : MarshalByRefObject, Mirilix.Converters.IConverter
    {
        /// <summary>
        /// This is the inner converter that every member forwards to; the constructor does not
        /// check it, so if it is null each guarded call falls into its catch block.
        /// </summary>
        public Mirilix.Converters.IConverter self;

        public WrappedConverter(Mirilix.Converters.IConverter ic)
        {
            self = ic;
        }

        public List<string> OutputTypes()
        {
            try
            {
                return self.OutputTypes();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public List<string> InputTypes()
        {
            try
            {
                return self.InputTypes();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool SupportsOutputType(string type)
        {
            try
            {
                return self.SupportsOutputType(type);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool SupportsInputType(string type)
        {
            try
            {
                return self.SupportsInputType(type);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Exceptions from the inner Dispose are discarded, so disposal always appears to succeed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                self.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A failed conversion returns null rather than an empty list, so callers must test for
        /// null before using the result.
        /// </summary>
        public List<string> Convert(string inputFileName, string outputFileName, Mirilix.Converters.IJob job, int subJobIndex)
        {
            try
            {
                return self.Convert(inputFileName, outputFileName, job, subJobIndex);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public List<string> Convert(List<string> inputFileNames, string outputFileName, Mirilix.Converters.IJob job, int subJobIndex)
        {
            try
            {
                return self.Convert(inputFileNames, outputFileName, job, subJobIndex);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// PreConvert, DoConvert and PostConvert are forwarded one at a time; the wrapper keeps no
        /// state between them, so any required order belongs to the inner converter.
        /// </summary>
        public bool PreConvert(string inputFileName, string outputFileName, Mirilix.Converters.IJob job, int subJobIndex)
        {
            try
            {
                return self.PreConvert(inputFileName, outputFileName, job, subJobIndex);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool DoConvert()
        {
            try
            {
                return self.DoConvert();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public List<string> PostConvert()
        {
            try
            {
                return self.PostConvert();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Null comes back both for a failed call and for a null the inner converter returns
        /// itself.
        /// </summary>
        public string Get(string variable)
        {
            try
            {
                return self.Get(variable);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool Set(string variable, string value)
        {
            try
            {
                return self.Set(variable, value);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false without consulting the inner converter.
        /// </summary>
        public bool UpdatePluginSettings()
        {
            return false;
        }

        public string Name
        {
            get
            {
                try
                {
                    return self.Name;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public string ClassName
        {
            get
            {
                try
                {
                    return self.ClassName;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}
