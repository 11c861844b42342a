using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Threading;
using Mirilix.Hydra.LightProgrammaticInterface;


namespace CSharp_Sample
{
    /// <summary>
    /// Converts one fixed drawing to PDF and places a stamp on the output.
    /// </summary>
    class Example
    {
        [STAThread]
        static void Main(string[] args)
        {

            Console.WriteLine("CSharp_Sample Begin...");

            //Startup the Server
            ITask task = TaskManager.CreateNewTask();

            string srcFile = @"C:\Lineweights.dwg";
            string outFile = @"C:\Lineweights.pdf";

            Console.WriteLine("SourceFile: " + srcFile);
            Console.WriteLine("OutputFile: " + outFile);
            

            // The missing-file check comes before the file is queued or the server is contacted,
            // so a bad path exits without side effects.
            if (File.Exists(srcFile) == false)
            {
                Console.WriteLine("Error: Source file not found");
                return;
            }

            IInputFile ifile = task.InputFiles.Add(srcFile);
            task.OutputFullPath = outFile;

            ITaskController control = null;
            try
            {
                Console.WriteLine("Connecting to Server...");
                // Reading Controller is what contacts the server, so a failure here ends the run
                // before any stamp is built or saved.
                control = task.Controller;

            }
            catch (Exception )
            {
                Console.WriteLine("Error: Could not connect to server");
                return;
            }
            
            //Create a new brx stamp at 100 pixels
            IBrxStamp myBrxStamp = task.GetNewBrxStamp(100, 100);

            //Text and rectangles are added to the brx stamp
            myBrxStamp.AddText(new PointF(0, 0), "Courier", 12, "Just a quick test stamp", Color.Blue);

            myBrxStamp.AddRectangle(new RectangleF(0, 0, 50, 20), 2, Color.Red); //Rectangle


            //Save the brx stamp to the stamps folder
	    myBrxStamp.SaveToFile(@"C:\Documents and Settings\All Users\Application Data\Mirilix Software\Pushbutton PDF\Samples\Stamps\myNewTestStamp.brx");

            // The stamp below is added by file name, so the saved .brx has to exist in the stamps
            // folder first; the fixed three-second wait is all that orders the two steps.
            Thread.Sleep(3000); //Give it time to save out

            //Then add the stamp, rotation degrees specifies "counter-clockwise", so 90 is straight up, and negative numbers rotate "clockwise", ie -90.
            ifile.Stamps.Add(144, 144, "myNewTestStamp.brx", 1, 75, BlendModeEnum.Normal); //Add the stamp created
            

            //Now convert the file
            while (control.MoveNext()) //Go through every conversion
            {
                string convertername = control.CurrentConverterName; //Get the pipeline name this conversion is using             
                
                //Per converter settings
                if (convertername == "AutoCAD.plugin")
                {
                    //IPluginAdaptor - use .Set and .Get for arguments
                    Console.WriteLine("Using AutoCAD.plugin");
                    IPluginAdaptor ctrlAC = control.CurrentConverter.Adaptor;
                    ctrlAC.PageSizeEnum = PageSizeEnum.Tabloid;
                    ctrlAC.ScaleType = BbScaleType.ScaleToFit;
                    
                    // PlotType and CenterPlot have no typed properties on the adaptor, so they go
                    // through the string-keyed Set call.
                    ctrlAC.Set("PlotType", 1);

                    ctrlAC.Set("CenterPlot", true);
                    
                    ITaskConverter ctrl = control.CurrentConverter;

                    Console.WriteLine("Converting...");
                    // Only the AutoCAD.plugin converter is run here; other converters the loop
                    // steps through are left without a Convert call.
                    ctrl.Convert();          
   
                    
                }
            }
            
            Console.WriteLine("Conversion Complete");
            
        }
    }   
  
        
}
