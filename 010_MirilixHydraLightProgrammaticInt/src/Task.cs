using System;
using System.Security.Cryptography;
using System.IO;
using System.Collections;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// This interface allows a task to be constructed and submitted to an Hydra
	/// Server for processing. The server will interpret the task using the 
	/// converters and settings specified. 
	/// 
	/// A <c>Task</c> object is constructed by three different calls:
	/// [array] InputFile.
	/// [string] OutputFullPath;
	/// [string] OutputType;
	/// The InputFile, OutputFullPath, and OutputType calls specify the input and 
	/// output files of the task and the output type of this task.
	/// </summary>
	[Serializable]
	internal class Task : ITask
	{
		InputFileList inputFiles;
		string outputFullPath;
		StampList stampsOnAllPages;
		string outputType;
		int dpi;

		StringList m_oLayouts;
		Hashtable m_oPropertySets;
		Hashtable m_oMethodSets;
		string m_oJobOption;
		BlendModeEnum m_oBlendMode = BlendModeEnum.Normal;
		BbColorDepth m_oColorDepth;

		internal Sign clientSignature = new Sign(new EventHandler(echoEvent));

		public Sign ClientSign
		{
			get
			{
				return clientSignature;
			}
		}

		public string JobOption
		{
			get
			{
				return m_oJobOption;
			}
			set
			{
				m_oJobOption = value;
			}
		}

		public StringList Layouts
		{
			get
			{
				return m_oLayouts;
			}
			set
			{
				m_oLayouts = value;
			}
		}

		public BbColorDepth ColorDepth
		{
			get
			{
				return m_oColorDepth;
			}
			set
			{
				m_oColorDepth = value;
			}
		}

		public BlendModeEnum BlendMode
		{
			get
			{
				return m_oBlendMode;
			}
			set
			{
				m_oBlendMode = value;
			}
		}

		public Hashtable PropertySets
		{
			get
			{
				return m_oPropertySets;
			}
			set
			{
				m_oPropertySets = value;
			}
		}

		public Hashtable MethodSets
		{
			get
			{
				return m_oMethodSets;
			}
			set
			{
				m_oMethodSets = value;
			}
		}

		/// <summary>
		/// The DPI used for rasterizing the output.
		/// </summary>
		public int DPI
		{
			get
			{
				return dpi;
			}
			set
			{
				dpi = value;
			}
		}

		private bool connected = false;
		private bool m_bViewOnly = false;
		// The task goes to the server by value; its own proxy to that server stays here (Mono's SOAP writer cannot write a proxy field).
		[NonSerialized]
		ITaskController controller = null;

		/// <summary>
		/// Gets or sets a flag indicating whether to preform a VIEW_ONLY export of a SolidWorks document.
		/// </summary>
		public bool SolidWorksViewOnlyMode
		{
			get
			{
				return m_bViewOnly;
			}
			set
			{
				m_bViewOnly = value;
			}
		}

		/// <summary>
		/// Gets or sets the InputFileList for this Task.
		/// </summary>
		public InputFileList InputFiles
		{
			get
			{
				return inputFiles;
			}
			set
			{
				inputFiles = value;
			}
		}

		/// <summary>
		/// <para>The output filename for the task. This filename should include
		/// the folder paths, specifications, but should not include an
		/// extension.</para>
		/// </summary>
		public string OutputFullPath
		{
			get
			{
				return outputFullPath;
			}
			set
			{
				if (value != null && value.Length > 0)
					outputFullPath = Path.GetFullPath(value);
				else
					outputFullPath = value;
			}
		}

		/// <summary>
		/// <para>The StampList for the task. Stamps in this list
		/// are overlain on <b>all</b> pages.</para>
		/// </summary>
		public StampList StampsOnAllPages
		{
			get
			{
				return stampsOnAllPages;
			}
			set
			{
				stampsOnAllPages = value;
			}
		}
		
		/// <summary>
		/// The output file type for the task, for example "pdf".
		/// 
		/// Setting this property changes the extension of the output path to the type,
		/// so it should be set after assigning the output filename.
		/// </summary>
		public string OutputType
		{
			get
			{
				return outputType;
			}
			set
			{
				outputType = value;
				this.OutputFullPath = System.IO.Path.ChangeExtension(this.OutputFullPath, "." + value.ToString());
			}
		}
		
		/// <summary>
		/// The default class constructor.  Creates an empty task for the current session.
		/// </summary>
		internal Task()
		{
			InputFiles = new InputFileList();
			StampsOnAllPages = new StampList();
			OutputFullPath = "";
			OutputType = "pdf";
			inputFiles = new InputFileList();
			dpi = 150;
			m_oLayouts = new StringList();
			m_oPropertySets = new Hashtable();
			m_oMethodSets = new Hashtable();
		}

		public void ConnectToServer(string hostname)
		{
			SoapServerFormatterSinkProvider serverProvider        = new SoapServerFormatterSinkProvider();
			SoapClientFormatterSinkProvider formatterProvider     = new SoapClientFormatterSinkProvider();
			serverProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;

			Hashtable dict = new Hashtable();
			dict.Add("port", 0);
			dict.Add("name", "http");
			IChannel channel = new HttpChannel(dict, formatterProvider, serverProvider);

			try
			{
				ChannelServices.RegisterChannel(channel);
			}
			catch (RemotingException)
			{
				((HttpChannel)channel).StopListening(null);
			}
			controller = (ITaskController)RemotingServices.Connect(typeof(ITaskController), "http://" + hostname + "/Acrobat/Controller.soap");
		}

		public bool SynchronizeStamps()
		{
			return true;
		}

		public IBrxStamp GetNewBrxStamp(float pWidth, float pHeight)
		{
			if (controller == null)
				return null;
			else
				return controller.GetNewBrxStamp(pWidth, pHeight);
		}

		public ITaskController GetController(string hostname)
		{
			if (controller == null)
				ConnectToServer(hostname);

			if (!connected)
			{
				if (!controller.Connect(this))
				{
					return null;
				}
				connected = true;
			}
			return controller;
		}
		
		/// <summary>
		/// Gets the controller of the server on the local machine, connecting
		/// this task to it if needed. The server's programmatic interface listens
		/// on port 31425.
		/// </summary>
		public ITaskController Controller
		{
			get
			{
				return GetController("localhost:31425");
			}
		}
 
        private static void echoEvent(object sender, EventArgs e)
        {
        }

		public RunResultEnum Run()
		{
			ITaskController c = this.Controller;
			if (c == null)
				return RunResultEnum.UnSpecifiedError;
			else
			{
				try {
					while (c.MoveNext()) ;
					return RunResultEnum.Success;
				} catch {
					return RunResultEnum.UnSpecifiedError;
				}
			}
		}
			// This converts the run result enumeration to a human readable string message.
		public string RunResultToString(RunResultEnum value)
		{
			return ((RunResultEnum)value).ToString();
		}

		// This function is used to add a new InputFile to the collection.
		// The resulting value may be manipulated as needed.
		public IInputFile AddInputFile(string filename)
		{
			return inputFiles.Add(filename);
		}
	}
}
