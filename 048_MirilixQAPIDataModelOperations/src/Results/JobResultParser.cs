using System;
using System.Collections.Generic;
using Mirilix.Q.API.DataModel.Operations.Base;
using Mirilix.Q.API.DataModel.Operations.Results.Base;
using Mirilix.Q.API.DataModel.Operations.ScriptTasks;

namespace Mirilix.Q.API.DataModel.Operations.Results
{
    /// <summary>
    /// Parses a JobResult and recreates the JobResult of the appropriate type.
    /// </summary>
    public class JobResultParser
    {
        /// <summary>
        /// Generates a JobResult of the proper type based on the result JSON in the JobResult.
        /// </summary>
        /// <remarks>
        /// Due to a bug in Q, the actual type of the job result (say a GetMarkupsListResult) is
        /// not returned. Rather a plain JobResult is returned. This function will parse
        /// the JSON data and determine the proper type to return.
        /// </remarks>
        /// <param name="jobResult">JobResult returned from Q</param>
        /// <returns>JobResult of the proper derived type.</returns>
        public static JobResult GenerateTypedJobResult(JobResult jobResult)
        {
            JobResult typedJobResult = jobResult;
            // An empty or missing payload cannot be typed, so the original result is returned as
            // it is.
            if (string.IsNullOrEmpty(jobResult.ResultJson))
            {
                return jobResult;
            }

            // This is only a substring test on the raw JSON, not a parse. Any payload that
            // contains the text "ScriptResult" goes on to full deserialization, which may still
            // fall back to the original result.
            if (jobResult.ResultJson.Contains("ScriptResult"))
            {
                typedJobResult = GenerateScriptJobResult(jobResult);   
            }
            return typedJobResult;
        }

        /// <summary>
        /// Generates a JobResult that is derived from the Script command.
        /// </summary>
        /// <param name="jobResult">JobResult returned from Q</param>
        /// <returns>Typed JobResult that is the result of a Script command</returns>
        protected static JobResult GenerateScriptJobResult(JobResult jobResult)
        {
            JobResult typedJobResult = null;
            ScriptResult scriptResult = null;
            try
            {
                // Any deserialization failure leaves scriptResult null. The check below then
                // returns the original result.
                scriptResult = Utilities.DeserializeFromJson<ScriptResult>(jobResult.ResultJson);
            }
            catch
            {
                // If we have some exception just ignore it. We don't want to crash
            }
            
            // If any single part of this fails simply return the original job result.
            if (scriptResult == null || scriptResult.CommandResults == null)
            {
                return jobResult;
            }

            // Retrieve each command results
            int count = scriptResult.CommandResults.Count;
            ScriptCommandResult commandResult = null;
            for (int i = 0; i < count; i++)
            {
                // Each pass overwrites the previous one, so after the loop this holds the last
                // command's result and earlier commands are ignored. With three commands, index 2
                // is the one that gets typed.
                commandResult = scriptResult.CommandResults[i];
            }

            // This is reached when CommandResults is empty, or when its last entry is null.
            if (commandResult == null)
            {
                return jobResult;
            }

            // A null from the dispatcher means an unknown command name or output that cannot be
            // parsed. Both fall back to the untyped result below, so callers of this overload
            // never get null.
            typedJobResult = GenerateScriptJobResult(jobResult, commandResult);
            if (typedJobResult == null)
            {
                typedJobResult = jobResult;
            }

            return typedJobResult;
        }

        /// <summary>
        /// Generates a JobResult based on a result from a Q Script.
        /// </summary>
        /// <param name="inputJobResult">JobResult to start from</param>
        /// <param name="commandResult">ScriptCommandResult given to us from Q</param>
        /// <returns>Typed JobResult, based on inputJobResult, that is the result of a Script command</returns>
        protected static JobResult GenerateScriptJobResult(JobResult inputJobResult, ScriptCommandResult commandResult)
        {
            JobResult scriptJobResult = null;
            // A missing command name cannot be dispatched, and null tells the caller to keep the
            // untyped result.
            if (commandResult == null || string.IsNullOrEmpty(commandResult.CommandName))
            {
                return null;
            }

            // Matching ignores case, so "GetPageCount" and "GETPAGECOUNT" both reach the page
            // count case. A name without a case leaves the result null.
            switch (commandResult.CommandName.ToLower())
            {
                case "getfilepropertylist":
                    scriptJobResult = GenerateGetFilePropertyListResult(inputJobResult, commandResult);
                    break;
                case "getfileproperty":
                    scriptJobResult = GenerateGetFilePropertyResult(inputJobResult, commandResult);
                    break;
                case "getpagerotation":
                    scriptJobResult = GenerateGetPageRotationResult(inputJobResult, commandResult);
                    break;
                case "getusername":
                    scriptJobResult = GenerateGetUserNameResult(inputJobResult, commandResult);
                    break;
                case "getpagesize":
                    scriptJobResult = GeneratePageSizeResult(inputJobResult, commandResult);
                    break;
                case "getpagecount":
                    scriptJobResult = GeneratePageCountResult(inputJobResult, commandResult);
                    break;
                case "getmarkuplist":
                    scriptJobResult = GenerateGetMarkupListResult(inputJobResult, commandResult);
                    break;
                case "copymarkup":
                    scriptJobResult = GenerateCopyMarkupResult(inputJobResult, commandResult);
                    break;
                case "getmarkup":
                    scriptJobResult = GenerateGetMarkupResult(inputJobResult, commandResult);
                    break;
                case "getmarkupex": //doesn't need to be a separate case for encoding, but does for decoding
                    scriptJobResult = GenerateGetMarkupExResult(inputJobResult, commandResult);
                    break;
                case "getmarkuplistex":
                    scriptJobResult = GenerateGetMarkupExListResult(inputJobResult, commandResult);
                    break;
            }

            return scriptJobResult;
        }

        /// <summary>
        /// Converts the output back into a GetFilePropertyListResult class instance.
        /// </summary>
        /// <remarks>
        /// Due to a bug in Q, the job will return a job result and not a GetFilePropertyList.
        /// This function will take the result back in Q and convert it to the proper type.
        /// </remarks>
        /// <param name="inputJobResult">Input JobResult to start from</param>
        /// <param name="commandResult">ScriptCommandResult returned from Q</param>
        /// <returns>GetFilePropertyList object, based on inputJobResult, or null if it cannot be parsed</returns>
        protected static GetFilePropertyListResult GenerateGetFilePropertyListResult(JobResult inputJobResult, ScriptCommandResult commandResult)
        {
            // A null input or command result gives null, which the caller replaces with the
            // original result.
            if (inputJobResult == null || commandResult == null)
            {
                return null;
            }

            GetFilePropertyListResult output = null;
            // With no return values there is nothing to copy, so this returns null rather than an
            // empty list.
            if (commandResult.ReturnValues == null)
            {
                return null;
            }

            try
            {
                output = new GetFilePropertyListResult()
                {
                    ResultCode = inputJobResult.ResultCode,
                    ResultJson = inputJobResult.ResultJson,
                    FileProperties = new List<string>()
                };

                // Every return value is copied in its original order. An empty list still gives a
                // result with no properties, unlike the single-value commands, which require at
                // least one value.
                for (int i = 0; i < commandResult.ReturnValues.Count; i++)
                {
                    output.FileProperties.Add(commandResult.ReturnValues[i]);
                }
            }
            catch
            {
                // Any failure while copying discards the partly built list.
                output = null;
            }

            return output;
        }

        /// <summary>
        /// Converts the output back into a GetFilePropertyResult class instance.
        /// </summary>
        /// <param name="inputJobResult">Input JobResult to start from</param>
        /// <param name="commandResult">ScriptCommandResult returned from Q</param>
        /// <returns>GetFilePropertyResult object, based on inputJobResult, or null if it cannot be parsed</returns>
        protected static GetFilePropertyResult GenerateGetFilePropertyResult(JobResult inputJobResult, ScriptCommandResult commandResult)
        {
            if (inputJobResult == null || commandResult == null)
            {
                return null;
            }

            GetFilePropertyResult output = null;
            // Only the first return value is used as the property value, and any others are
            // ignored.
            if (commandResult.ReturnValues == null || commandResult.ReturnValues.Count == 0)
            {
                return null;
            }

            try
            {
                output = new GetFilePropertyResult()
                {
                    FilePropertyValue = commandResult.ReturnValues[0],
                    ResultCode = inputJobResult.ResultCode,
                    ResultJson = inputJobResult.ResultJson
                };
            }
            catch
            {
                output = null;
            }

            return output;
        }

        /// <summary>
        /// Converts the output back into a GetPageRotationResult class instance.
        /// </summary>
        /// <param name="inputJobResult">Input JobResult to start from</param>
        /// <param name="commandResult">ScriptCommandResult returned from Q</param>
        /// <returns>GetPageRotationResult object, based on inputJobResult, or null if it cannot be parsed</returns>
        protected static GetPageRotationResult GenerateGetPageRotationResult(JobResult inputJobResult, ScriptCommandResult commandResult)
        {
            if (inputJobResult == null || commandResult == null)
            {
                return null;
            }

            GetPageRotationResult output = null;
            if (commandResult.ReturnValues == null || commandResult.ReturnValues.Count == 0)
            {
                return null;
            }

            try
            {
                int rotation = 0;
                // The rotation must be a whole number. A value such as "90.0" fails TryParse and
                // the method returns null.
                bool success = int.TryParse(commandResult.ReturnValues[0], out rotation);
                if (!success)
                {
                    // The throw only leads into the catch below, so a parse failure comes out as
                    // null rather than as an exception.
                    throw new Exception("Could not parse page rotation.");
                }

                output = new GetPageRotationResult()
                {
                    PageRotation = rotation,
                    ResultCode = inputJobResult.ResultCode,
                    ResultJson = inputJobResult.ResultJson
                };
            }
            catch
            {
                output = null;
            }

            return output;
        }

        /// <summary>
        /// Converts the output back into a GetUserNameResult class instance.
        /// </summary>
        /// <param name="inputJobResult">Input JobResult to start from</param>
        /// <param name="commandResult">ScriptCommandResult returned from Q</param>
        /// <returns>GetUserNameResult object, based on inputJobResult, or null if it cannot be parsed</returns>
        protected static GetUserNameResult GenerateGetUserNameResult(JobResult inputJobResult, ScriptCommandResult commandResult)
        {
            if (inputJobResult == null || commandResult == null)
            {
                return null;
            }
            GetUserNameResult output = null;
            // Only the first return value becomes the user name.
            if (commandResult.ReturnValues == null || commandResult.ReturnValues.Count == 0)
            {
                return null;
            }

            try
            {
                output = new GetUserNameResult()
                {
                    UserName = commandResult.ReturnValues[0],
                    ResultCode = inputJobResult.ResultCode,
                    ResultJson = inputJobResult.ResultJson
                };
            } 
            catch
            {
                output = null;
            }
            return output;
        }

        /// <summary>
        /// Converts the output back into a GetMarkupResult class instance.
        /// </summary>
        /// <param name="inputJobResult">Input JobResult to start from</param>
        /// <param name="commandResult">ScriptCommandResult returned from Q</param>
        /// <returns>GetMarkupResult object, based on inputJobResult, or null if it cannot be parsed</returns>
        protected static GetMarkupResult GenerateGetMarkupResult(JobResult inputJobResult, ScriptCommandResult commandResult)
        {
            if (inputJobResult == null || commandResult == null)
            {
                return null;
            }

            if (commandResult.ReturnValues == null || commandResult.ReturnValues.Count == 0)
            {
                return null;
            }

            // The output is created outside the try, so a failure inside it replaces the output
            // with null and does not return a partly filled one.
            GetMarkupResult output = new GetMarkupResult()
                {
                    ResultCode = inputJobResult.ResultCode,
                    ResultJson = inputJobResult.ResultJson
                };
            
            try
            {

                // The first return value is a JSON object whose keys are property names and whose
                // values are strings. A value that does not deserialize, or that yields null, ends
                // in the catch and gives null.
                var returnValues = Utilities.DeserializeFromJson<Dictionary<string, string>>(commandResult.ReturnValues[0]);

                // Properties are added in the dictionary's enumeration order. No sort is applied.
                foreach (string key in returnValues.Keys)
                {
                    string value = returnValues[key];
                    MarkupProperty markupProperty = new MarkupProperty()
                    {
                        Name = GetMarkupOptions.String2MarkupProperty(key), 
                        NameAsString = key,
                        Value = value
                    };

                    output.MarkupProperties.Add(markupProperty);
                }
            }
            catch
            {
                output = null;
            }
            return output;
        }

        private static JobResult GenerateGetMarkupExResult(JobResult inputJobResult, ScriptCommandResult commandResult)
        {
            if (inputJobResult == null || commandResult == null)
            {
                return null;
            }

            // At least one return value is required, because only index 0 is decoded.
            if (commandResult.ReturnValues == null || commandResult.ReturnValues.Count == 0)
            {
                return null;
            }

            var output = new GetMarkupResult()
            {
                ResultCode = inputJobResult.ResultCode,
                ResultJson = inputJobResult.ResultJson
            };

            try
            {
                // Unlike getmarkup, this payload is decoded with ScriptUtilities instead of JSON.
                // That is why the "ex" command needs its own case.
                var returnValues = ScriptUtilities.DecodeDictionary(commandResult.ReturnValues[0]);

                foreach (string key in returnValues.Keys)
                {
                    var value = returnValues[key];
                    // The "MarkupProperties" key holds a second encoded dictionary. Its entries
                    // are flattened into the same list as the top-level keys, and no property is
                    // made for the "MarkupProperties" key itself.
                    if (key.Equals("MarkupProperties"))
                    {
                        //Deserialize MarkupProperties string back into a Dictionary
                        var props = ScriptUtilities.DecodeDictionary(returnValues[key]);

                        //Properties retrieved only when specified in request
                        foreach (var pKey in props.Keys)
                        {
                            var markupProperty = new MarkupProperty()
                            {
                                Name = GetMarkupOptions.String2MarkupProperty(pKey),
                                NameAsString = pKey,
                                Value = props[pKey]
                            };

                            output.MarkupProperties.Add(markupProperty);
                        }
                    }
                    else
                    {
                        var markupProperty = new MarkupProperty()
                        {
                            Name = GetMarkupOptions.String2MarkupProperty(key), 
                            NameAsString = key,
                            Value = value
                        };

                        output.MarkupProperties.Add(markupProperty);
                    }
                }
            }
            catch
            {
                output = null;
            }
            return output;
        }

        /// <summary>
        /// Converts the output back into a CopyMarkupResult class instance.
        /// </summary>
        /// <param name="inputJobResult">Input JobResult to start from</param>
        /// <param name="commandResult">ScriptCommandResult returned from Q</param>
        /// <returns>CopyMarkupResult object, based on inputJobResult, or null if it cannot be parsed</returns>
        protected static CopyMarkupResult GenerateCopyMarkupResult(JobResult inputJobResult, ScriptCommandResult commandResult)
        {
            if (inputJobResult == null || commandResult == null)
            {
                return null;
            }

            CopyMarkupResult output = null;
            // The first return value is stored unchanged as the XML content and is not parsed.
            if (commandResult.ReturnValues == null || commandResult.ReturnValues.Count == 0)
            {
                return null;
            }

            try
            {
                output = new CopyMarkupResult()
                {
                    XmlContent = commandResult.ReturnValues[0],
                    ResultCode = inputJobResult.ResultCode,
                    ResultJson = inputJobResult.ResultJson
                };
            }
            catch
            {
                output = null;
            }
            return output;
        }

        /// <summary>
        /// Converts the output back into a PageCountResult class instance.
        /// </summary>
        /// <param name="inputJobResult">Input JobResult to start from</param>
        /// <param name="commandResult">ScriptCommandResult returned from Q</param>
        /// <returns>PageCountResult object, based on inputJobResult, or null if it cannot be parsed</returns>
        protected static PageCountResult GeneratePageCountResult(JobResult inputJobResult, ScriptCommandResult commandResult)
        {
            if (inputJobResult == null || commandResult == null)
            {
                return null;
            }
            PageCountResult output = null;
            if (commandResult.ReturnValues == null || commandResult.ReturnValues.Count == 0)
            {
                return null;
            }
            try
            {
                int pageCount = 0;
                // The page count must parse as an int. Blank or fractional text makes the result
                // null.
                bool success = int.TryParse(commandResult.ReturnValues[0], out pageCount);
                if (!success)
                {
                    // The throw is caught locally and turns into a null result.
                    throw new Exception("Could not pase page count.");
                }
                output = new PageCountResult()
                {
                    PageCount = pageCount,
                    ResultCode = inputJobResult.ResultCode,
                    ResultJson = inputJobResult.ResultJson
                };
            }
            catch
            {
                output = null;
            }
            return output;
        }

        /// <summary>
        /// Converts the output back into a PageSizeResult class instance.
        /// </summary>
        /// <param name="inputJobResult">Input JobResult to start from</param>
        /// <param name="commandResult">ScriptCommandResult returned from Q</param>
        /// <returns>PageSizeResult object, based on inputJobResult, or null if it cannot be parsed</returns>
        protected static PageSizeResult GeneratePageSizeResult(JobResult inputJobResult, ScriptCommandResult commandResult)
        {
            if (inputJobResult == null || commandResult == null)
            {
                return null;
            }
            PageSizeResult output = null;
            // Width and height come from two separate return values, so at least two are required.
            // A single value is treated like no value at all.
            if (commandResult.ReturnValues == null || commandResult.ReturnValues.Count <= 1)
            {
                return null;
            }
            try
            {
                // The output object is built before parsing. If either dimension fails, the catch
                // discards it, so a partly filled PageSize is never returned.
                output = new PageSizeResult()
                {
                    ResultCode = inputJobResult.ResultCode,
                    ResultJson = inputJobResult.ResultJson
                };

                float width = 0;
                float height = 0;
                // float.TryParse uses the current thread culture here. Whether "8.5" parses as
                // eight and a half therefore depends on that culture's decimal separator.
                bool success = float.TryParse(commandResult.ReturnValues[0], out width);
                if (!success)
                {
                    throw new Exception("Could not parse page size width.");
                }

                // Only the first two values are read, so any values after index 1 are ignored.
                success = float.TryParse(commandResult.ReturnValues[1], out height);
                if (!success)
                {
                    throw new Exception("Could not parse page size height.");
                }

                output.PageSize = new PageSize()
                {
                    Width = width,
                    Height = height
                };
            }
            catch
            {
                output = null;
            }
            return output;
        }

        /// <summary>
        /// Converts the output back into a GetMarkupListResult class instance.
        /// </summary>
        /// <param name="inputJobResult">Input JobResult to start from</param>
        /// <param name="commandResult">ScriptCommandResult returned from Q</param>
        /// <returns>GetMarkupListResult object, based on inputJobResult, or null if it cannot be parsed</returns>
        protected static GetMarkupListResult GenerateGetMarkupListResult(JobResult inputJobResult, ScriptCommandResult commandResult)
        {
            if (inputJobResult == null || commandResult == null)
            {
                return null;
            }
            GetMarkupListResult output = null;
            // Unlike the file property list, an empty value list gives null here instead of an
            // empty id list.
            if (commandResult.ReturnValues == null || commandResult.ReturnValues.Count == 0)
            {
                return null;
            }

            try
            {
                output = new GetMarkupListResult()
                {
                    ResultCode = inputJobResult.ResultCode,
                    ResultJson = inputJobResult.ResultJson,
                    MarkupIds = new List<string>()
                };

                int count = commandResult.ReturnValues.Count;

                // Each return value is taken as one markup id, kept in order and including
                // duplicates.
                for (int i = 0; i < count; i++)
                {
                    output.MarkupIds.Add(commandResult.ReturnValues[i]);
                }
            }
            catch
            {
                output = null;
            }
            return output;
        }

        /// <summary>
        /// Converts the scriptCommandResult back into a GetMarkupExResult class instance.
        /// </summary>
        /// <param name="inputJobResult">Input JobResult to start from</param>
        /// <param name="commandResult">ScriptCommandResult returned from Q</param>
        /// <returns>GetMarkupListExResult object, based on inputJobResult, or null if it cannot be parsed</returns>
        protected static GetMarkupListExResult GenerateGetMarkupExListResult(JobResult inputJobResult, ScriptCommandResult commandResult)
        {
            if (inputJobResult == null || commandResult == null)
            {
                return null;
            }
            GetMarkupListExResult output = null;
            // Only the first return value is decoded, and any values after it are ignored.
            if (commandResult.ReturnValues == null || commandResult.ReturnValues.Count == 0)
            {
                return null;
            }

            try
            {
                output = new GetMarkupListExResult()
                {
                    ResultCode = inputJobResult.ResultCode,
                    ResultJson = inputJobResult.ResultJson,
                    GetMarkupResults = new List<GetMarkupResult>()
                };

                // The first return value decodes to a map from markup id to that markup's own
                // key/value map. Each id becomes one GetMarkupResult.
                var commandReturnValues = 
                    ScriptUtilities.DecodeNestedDictionary(commandResult.ReturnValues[0]);

                foreach (var markupId in commandReturnValues.Keys)
                {
                    // Only MarkupId is set on each entry. ResultCode and ResultJson are set on the
                    // outer list result alone.
                    var getMarkupResult = new GetMarkupResult()
                    {
                        MarkupId = markupId
                    };

                    //Iterate through dictionary of markup properties for current markup
                    foreach (string key in commandReturnValues[markupId].Keys)
                    {
                        // This handles the nested properties the same way as the single-markup
                        // "ex" case. Its entries are flattened into this markup's property list.
                        if (key.Equals("MarkupProperties"))
                        {
                            //Deserialize MarkupProperties string back into a Dictionary
                            var props =
                                ScriptUtilities.DecodeDictionary(commandReturnValues[markupId][key]);
                            
                            //Properties retrieved only when specified in request
                            foreach (var pKey in props.Keys)
                            {
                                var markupProperty = new MarkupProperty()
                                {
                                    Name = GetMarkupOptions.String2MarkupProperty(pKey),
                                    NameAsString = pKey,
                                    Value = props[pKey]
                                };

                                getMarkupResult.MarkupProperties.Add(markupProperty);
                            }
                        }
                        else
                        {
                            var markupProperty = new MarkupProperty()
                            {
                                Name = GetMarkupOptions.String2MarkupProperty(key), 
                                NameAsString = key,
                                Value = commandReturnValues[markupId][key]
                            };

                            getMarkupResult.MarkupProperties.Add(markupProperty);
                        }
                    }
                    // The results follow the decoded dictionary's key order. One failing markup
                    // makes the whole list result null.
                    output.GetMarkupResults.Add(getMarkupResult);
                }
            }
            catch
            {
                output = null;
            }
            return output;
        }
    }
}
