using System;
using System.IO;
using Mirilix.Hydra.LightProgrammaticInterface;
using Microsoft.VisualBasic;

namespace Visual_Basic.Net_Sample
{
    sealed class Example
    {
        /// <summary>
        /// The COM-based server interface is used from a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Console.WriteLine("VB_Sample Begin...");

            // Get task interface
            ITask task = Mirilix.Hydra.LightProgrammaticInterface.TaskManager.CreateNewTask();

            // Set the source and output paths
            string sourcePath = "C:\\colorwh.dwg";
            string outputPath = "C:\\colorwh.pdf";

            Console.WriteLine("SourceFile: " + sourcePath);
            Console.WriteLine("OutputFile: " + outputPath);

            // Checked before the task gets any input, so a missing drawing ends the run without
            // reaching the server.
            if (!File.Exists(sourcePath))
            {
                Console.WriteLine("Error: Source file not found");
                return;
            }

            // Add input file
            IInputFile inputFile = task.InputFiles.Add(sourcePath);

            // Set the output file
            task.OutputFullPath = outputPath;

            // Add a base stamp
            inputFile.Stamps.Add(72, 72, "Approved.brx", 1, 75, BlendModeEnum.Normal);

            // Get a controller that implements an enumerator interface
            ITaskController controller;
            try
            {
                // Reading the controller is what contacts the server, so a connection failure
                // surfaces here rather than at task creation.
                controller = task.Controller;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: Could not connect to server");
                return;
            }

            // Iterate through the controller
            while (controller.MoveNext())
            {
                // Search for AutoCAD.plugin
                if (controller.CurrentConverterName == "AutoCAD.plugin")
                {
                    Console.WriteLine("Using AutoCAD.plugin");

                    // Get the converter and plugin adaptor
                    ITaskConverter converter;
                    IPluginAdaptor adaptor = controller.CurrentConverter.Adaptor;

                    // Set some options
                    adaptor.PageSizeEnum = PageSizeEnum.PageSizeUserDefined;
                    // Zoom-to-fit scales the drawing onto the user-defined page instead of
                    // plotting at a fixed scale.
                    adaptor.ScaleType = BbScaleType.ScaleToFit;
                    // Options are set on the adaptor before Convert, so they must all be in place
                    // before the call below.
                    adaptor.Set("PlotType", 1);
                    adaptor.Set("CenterPlot", true);

                    // Get the converter
                    converter = controller.CurrentConverter;

                    // Convert
                    Console.WriteLine("Converting...");
                    // Runs only for the converter named "AutoCAD.plugin"; if the server offers no
                    // such converter, the loop ends without converting and the completion message
                    // still prints.
                    converter.Convert();
                }
            }

            Console.WriteLine("Conversion Complete");
        }
    }
}
