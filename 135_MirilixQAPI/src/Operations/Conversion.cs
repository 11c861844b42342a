/*
 * Builds QTask objects that describe file conversions. Each static factory fills a task with a
 * Type string from StringEncryptor.DeCrypt, the input and output paths, and the caller's options.
 * Ps2Pdf and Dwg2Pdf return a plain ConversionTask, while Image2Pdf returns a ConversionScriptTask
 * that also carries a Command and Options.
 */
using System;
using System.Collections.Generic;
using Mirilix.Q.API.DataModel.Operations.ConversionTasks;
using Mirilix.Q.API.DataModel.Operations.Base;
using Mirilix.Q.API.DataModel.Operations.ScriptTasks;

namespace Mirilix.Q.API.Operations
{
    public class Conversion
    {
        public static QTask Ps2Pdf(string inputFile, string outputFile, Ps2PdfOptions ps2PdfOptions)
        {
            // Ps2Pdf and Dwg2Pdf differ only in the Type string and the options class they pass
            // through.
            return new ConversionTask
                   {
                       Type = DataModel.Classes.StringEncryptor.DeCrypt("Mirilix.Q.API.Operations.Conversion.QTask.Type.PS2PDF", "BBQ203"),
                       InputFilePath = inputFile,
                       OutputFilePath = outputFile,
                       ConversionOptions = ps2PdfOptions
                   };
        }

        public static QTask Dwg2Pdf(string inputFile, string outputFile, Dwg2PdfOptions dwg2PdfOptions)
        {
            return new ConversionTask
                   {
                       Type = DataModel.Classes.StringEncryptor.DeCrypt("Mirilix.Q.API.Operations.Conversion.QTask.Type.DWG2PDF", "BBQ203"),
                       InputFilePath = inputFile,
                       OutputFilePath = outputFile,
                       ConversionOptions = dwg2PdfOptions
                   };
        }

        public static QTask Image2Pdf(string inputFile, string outputFile, ConvertImagesToPDFOptions image2PdfOptions)
        {
            // The caller's options object is changed here: the input file is appended to
            // ImageFileNames, so passing the same options to several calls accumulates every
            // input.
            if(image2PdfOptions.ImageFileNames == null)
            {
                image2PdfOptions.ImageFileNames = new List<string>();
            }
            image2PdfOptions.ImageFileNames.Add(inputFile);

            ConversionScriptTask task = new ConversionScriptTask
                   {
                       Type = DataModel.Classes.StringEncryptor.DeCrypt("Mirilix.Q.API.Operations.Conversion.QTask.Type.IM2PDF", "BBQ203"),
                       InputFilePath = inputFile,
                       OutputFilePath = outputFile,
                       ConversionOptions = image2PdfOptions,
                       Command = DataModel.Classes.StringEncryptor.DeCrypt("Mirilix.Q.API.Operations.Conversion.ConversionTask.Command.ConvertImagesToPDF", "BBQ203")
                   };
            // Options is set only after construction because it reads ConversionOptions, which the
            // initializer has just assigned.
            task.Options = task.ConversionOptions;
            return task;
        }
    }
}
