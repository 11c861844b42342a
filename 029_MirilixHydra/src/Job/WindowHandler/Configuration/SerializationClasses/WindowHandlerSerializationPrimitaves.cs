/*
 * Reads and writes the window-handler configuration as a zip archive. One entry ending in .lzw
 * holds the XML, and every other entry holds a JPEG-encoded screenshot. The nested XML classes
 * mirror WindowHandlerConfig's program, macro, action and window types. Each one copies from its
 * WindowHandlerConfig counterpart in a constructor and builds it back in ToExternal, recursing
 * from HandlerConfig down to windowType. On save, actionType constructors fill a shared images
 * dictionary keyed by screenshot name, and Bridge then writes one entry per image and the XML. On
 * load, Bridge reads the image entries into that dictionary first so that actionType.ToExternal
 * can find screenshots by the names stored in the XML.
 */
using System;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;

namespace Mirilix.Hydra.Job.WindowHandler.Configuration.SerializationClasses
{
	public class WindowHandlerSerializationPrimitaves
	{
		public class Bridge
		{
			/// <summary>
			/// Deserializes the XML on inStream into the mirror tree and converts it with
			/// ToExternal, using images to resolve screenshot names. The reader is closed in the
			/// finally block even when Deserialize throws on malformed XML.
			/// </summary>
			private static WindowHandlerConfig.HandlerConfig Load(System.IO.Stream inStream, System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap> images)
			{
				HandlerConfig retVal = null;
				var xtr = new System.Xml.XmlTextReader(inStream);
				// A null resolver keeps the reader from fetching external resources, such as DTDs,
				// that the XML refers to.
				xtr.XmlResolver = null;
				var xmlSeralizer = new System.Xml.Serialization.XmlSerializer(typeof(HandlerConfig));

				try
				{
					retVal = (HandlerConfig)xmlSeralizer.Deserialize(xtr);
				}
				finally
				{
					xtr.Close();
				}


				return retVal.ToExternal(images);
			}

			private static void Save(HandlerConfig data, System.IO.Stream outStream)
			{
				// Writes tab-indented XML in the system default encoding and does not close
				// outStream, so the caller can read the bytes back.
				System.Xml.XmlTextWriter xtw = new System.Xml.XmlTextWriter(outStream, System.Text.Encoding.Default);

				xtw.Indentation = 1;
				xtw.IndentChar = '\t';
				xtw.Formatting = System.Xml.Formatting.Indented;

				var xmlSeralizer = new System.Xml.Serialization.XmlSerializer(typeof(HandlerConfig));

				xmlSeralizer.Serialize(xtw, data);
			}

			/// <summary>
			/// Returns the first existing path among four locations: the DeviceFileName value under
			/// the current user's key, the same value under the local machine's Settings key, an
			/// .xml file next to the entry assembly, and that same path with .lzw. Returns an empty
			/// string when none of them exists.
			/// </summary>
			public static string FindConfigurationFileName()
			{
				// first look for the file in the AAAHTU settings folder, if not found then in the AAAHTU settings folder
				// of the local machine
				var key = Mirilix.Configuration.RegistryConfiguration.Open(@"SOFTWARE\[[AAAHTU]]", Mirilix.Configuration.RegistryConfiguration.RegistryHive.CurrentUser);
				string fileName;

				// Config settings are in the user's settings folder
				if (key != null)
				{
					fileName = key.GetString("DeviceFileName");
					// A value that names no existing file falls through to the next location.
					if (System.IO.File.Exists(fileName))
						return fileName;
				}

				// Config settings are in the computers settings folder
				key = Mirilix.Configuration.RegistryConfiguration.Open(@"SOFTWARE\[[AAAHTU]]\1.0\Settings", Mirilix.Configuration.RegistryConfiguration.RegistryHive.LocalMachine);
				if (key != null)
				{
					fileName = key.GetString("DeviceFileName");
					if (System.IO.File.Exists(fileName))
						return fileName;
				}

				// Config settings are in the application path
				fileName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().GetFiles()[0].Name) + @"\[[AAAHTU]].xml";
				if (System.IO.File.Exists(fileName))
					return fileName;

				// Config settings have been saved without compression so filename is .lzw
				fileName = System.IO.Path.ChangeExtension(fileName, ".lzw");
				if (System.IO.File.Exists(fileName))
					return fileName;

				// No settings file can be found
				return "";
			}

			/// <summary>
			/// Opens fileName as a zip when it exists. Otherwise it reads the sibling .lzw path as
			/// plain XML with no images, and when neither exists it returns a new empty
			/// HandlerConfig. A zip with no .lzw entry returns null.
			/// </summary>
			public static WindowHandlerConfig.HandlerConfig Load(string fileName, bool loadImages)
			{
				WindowHandlerConfig.HandlerConfig retVal = null;
				System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap> images = new System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap>();
				System.Drawing.Bitmap bmp;
				ZipEntry xmlEntry = null;
				string rawFileName = System.IO.Path.ChangeExtension(fileName, ".lzw");

				if (System.IO.File.Exists(fileName))
				{
					ZipFile z = new ZipFile(fileName);
					foreach (ZipEntry ze in z)
					{
						// Any entry ending in .lzw is taken as the XML, and if there are several
						// the last one wins. Other entries are screenshots, decoded only when
						// loadImages is true. With false, every action comes back without a
						// screenshot.
						if (ze.Name.EndsWith(".lzw"))
							xmlEntry = ze;
						else if (loadImages)
						{
							byte[] bytes = new byte[ze.Size];
							int readSize = -1;
							int bytesRead = 0;

							using (var s = z.GetInputStream(ze))
							{
								// Read may return fewer bytes than asked for, so the loop
								// continues until the buffer is full or a read returns 0. A
								// 10,000-byte entry read as 4,096, 4,096 and 1,808 bytes fills it.
								while (readSize != 0 && bytesRead != bytes.Length)
								{
									readSize = s.Read(bytes, bytesRead, bytes.Length - bytesRead);
									bytesRead += readSize;
								}
							}

							BMPXMLSerialization b = new BMPXMLSerialization();
							b.BMPBytes = bytes;

							bmp = b.Bitmap;

							// If two entries share a name, the first bitmap is kept.
							if (!images.ContainsKey(ze.Name))
								images.Add(ze.Name, bmp);
						}
					}

					// The XML is converted only after every image entry is decoded, so the
					// dictionary is complete when actions look up their screenshots.
					if (xmlEntry != null)
						retVal = Load(z.GetInputStream(xmlEntry), images);

					z.Close();
				}
				else if (System.IO.File.Exists(rawFileName))
					retVal = Load(System.IO.File.OpenRead(rawFileName), images);
				else
					return new WindowHandlerConfig.HandlerConfig();

				return retVal;
			}

			/// <summary>
			/// Polls every 100 ms until fileName is missing or can be opened, and then returns
			/// true. Returns false once timeout milliseconds have passed, so a timeout of 5000
			/// allows about 50 attempts.
			/// </summary>
			public static bool WaitForFileRelease(string fileName, uint timeout)
			{
				// block until file is removed or for a specified amount of time
				var started = DateTime.Now;
				while (true)
				{
					if (!System.IO.File.Exists(fileName)) 
						return true;
							
					try
					{
							// Opens the file read/write with no sharing, so any other open handle
							// makes this throw. The handle is closed at once.
							using (System.IO.File.Open(fileName, System.IO.FileMode.OpenOrCreate))
							{
								return true;
							}
					}
					catch
					{
											// Still locked by another process
					}

					if ((DateTime.Now - started).TotalMilliseconds >= timeout) 
						return false;
							
					System.Threading.Thread.Sleep(100);
				}
			}

			/// <summary>
			/// Converts data to the mirror tree first, which fills images with every screenshot
			/// under its hash-based name. It then writes one zip entry per image, followed by the
			/// XML entry. If the file stays locked for 5 seconds, it shows a message box and writes
			/// nothing.
			/// </summary>
			public static void Save(WindowHandlerConfig.HandlerConfig data, string fileName)
			{
				System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap> images = new System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap>();
				HandlerConfig h = new HandlerConfig(data, images);
				Crc32 crc32 = new Crc32();

				if (!WaitForFileRelease(fileName, 5000))
				{
					System.Windows.Forms.MessageBox.Show(fileName + " could not be saved since the file is open by another application.\n\nPlease save the file with a different filename and close the file in the other application\n\nThen you can copy your changes back into the old filename after the other application has released the original file.");
					return;
				}

				using (var saveFile = new ZipOutputStream(System.IO.File.Create(fileName)))
				{
					saveFile.SetLevel(5); // 0 - store only to 9 - means best compression

					foreach (string s in images.Keys)
					{
						BMPXMLSerialization b = new BMPXMLSerialization(images[s]);

						// Entry names are the dictionary keys, so they match the
						// screenShotFileName attributes that Load looks up.
						ZipEntry entry = new ZipEntry(System.IO.Path.GetFileName(s));
						byte[] data2 = b.BMPBytes;
						// The CRC is computed over exactly the bytes written and set on the entry
						// before PutNextEntry.
						crc32.Reset();
						crc32.Update(data2);
						entry.Crc = crc32.Value;
						saveFile.PutNextEntry(entry);
						saveFile.Write(data2, 0, data2.Length);
					}

					using (var m = new System.IO.MemoryStream())
					{
						// The XML is serialized into memory first so that its bytes and CRC are
						// known before its entry is added.
						Save(h, m);

						var xmlData = new byte[m.Length];
						m.Position = 0;
						m.Read(xmlData, 0, (int)m.Length);

						// For a path ending in devices.xml, the XML entry is named devices.lzw,
						// which Load recognizes by its .lzw ending.
						ZipEntry entry = new ZipEntry(System.IO.Path.GetFileNameWithoutExtension(fileName) + ".lzw");
						crc32.Reset();
						crc32.Update(xmlData);
						entry.Crc = crc32.Value;
						saveFile.PutNextEntry(entry);
						saveFile.Write(xmlData, 0, xmlData.Length);
					}
				}
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class HandlerConfig
		{
			/// <remarks/>
			[System.Xml.Serialization.XmlElementAttribute("program", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
			public programType[] program;

			public HandlerConfig()
			{
			}

			/// <summary>
			/// Copies each external program in order, and images collects the screenshots found
			/// along the way.
			/// </summary>
			public HandlerConfig(WindowHandlerConfig.HandlerConfig external, System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap> images)
			{
				program = new programType[external.programs.Count];
				for (int x = 0; x < external.programs.Count; ++x)
				{
					WindowHandlerConfig.programType prg = external.programs[x];
					this.program[x] = new programType(prg, images);
				}
			}

			public WindowHandlerConfig. HandlerConfig ToExternal(System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap> images)
			{
				WindowHandlerConfig.HandlerConfig retVal = new WindowHandlerConfig.HandlerConfig();
				// A document with no program elements leaves program null and yields an empty
				// configuration.
				if (program != null)
					foreach (programType prg in program)
						retVal.programs.Add(prg.ToExternal(retVal, images));
				return retVal;
			}
		}


		/// <remarks/>
		public class programType
		{
			[System.Xml.Serialization.XmlElement("macro", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
			public macroType[] macro;

			[System.Xml.Serialization.XmlAttribute]
			public string exename;

			[System.Xml.Serialization.XmlAttribute]
			public string name;

			public programType()
			{
			}

			public programType(WindowHandlerConfig.programType external, System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap> images)
			{
				this.name = external.name;
				this.exename = external.exename;
				// The array matches external.macros in length, so an empty list serializes as no
				// macro elements.
				this.macro = new macroType[external.macros.Count];

				for (int x = 0; x < external.macros.Count; ++x)
				{
					WindowHandlerConfig.macroType m = external.macros[x];
					this.macro[x] = new macroType(m, images);
				}
			}

			public override string ToString()
			{
				return name;
			}

			public WindowHandlerConfig. programType ToExternal(WindowHandlerConfig.HandlerConfig pParent, System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap> images)
			{
				// The new program is passed down as the parent so that each rebuilt macro links
				// back to it.
				WindowHandlerConfig.programType retVal = new WindowHandlerConfig.programType(this.name, this.exename, pParent);
				if (macro != null)
				{
					foreach (macroType m in macro)
						retVal.macros.Add(m.ToExternal(retVal, images));
				}
				return retVal;
			}
		}


		/// <remarks/>
		public class macroType
		{
			/// <remarks/>
			[System.Xml.Serialization.XmlElementAttribute("action", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
			public actionType[] action;

			/// <remarks/>
			[System.Xml.Serialization.XmlAttribute]
			public string name;

			public macroType()
			{
			}

			public macroType(WindowHandlerConfig.macroType external, System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap> images)
			{
				this.name = external.name;
				this.action = new actionType[external.actions.Count];

				for (int x = 0; x < external.actions.Count; ++x)
				{
					WindowHandlerConfig.actionType a = external.actions[x];
					this.action[x] = new actionType(a, images);
				}
			}

			public override string ToString()
			{
				return name;
			}

			public WindowHandlerConfig. macroType ToExternal(WindowHandlerConfig.programType pParent, System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap> images)
			{
				WindowHandlerConfig.macroType retVal = new WindowHandlerConfig.macroType(this.name, pParent);
				// A macro element with no action children leaves action null: the macro has no actions.
				if (action != null)
				{
					foreach (actionType a in this.action)
						retVal.actions.Add(a.ToExternal(retVal, images));
				}
				return retVal;
			}
		}


		/// <remarks/>
		public class actionType
		{
			/// <remarks/>
			[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
			public windowType window;

			/// <remarks/>
			[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
			public actionTypePath path;
			/// <remarks/>
			[System.Xml.Serialization.XmlAttribute]
			public string type;

			/// <remarks/>
			[System.Xml.Serialization.XmlAttribute]
			public string KeyStrokes;

			/// <remarks/>
			[System.Xml.Serialization.XmlAttribute]
			public int repeatCount;

			/// <remarks/>
			[System.Xml.Serialization.XmlAttribute]
			public string screenShotFileName;

			/// <remarks/>
			[System.Xml.Serialization.XmlAttribute]
			public string Notes;

			private static char[] hexCodes = {'0','1','2','3','4','5','6',
                                 '7','8','9','A','B','C','D','E','F'};

			/// <summary>
			/// Builds an uppercase hex string with two digits per byte, high nibble first. For
			/// example, byte 60 gives u = 3 and l = 12, which yields 3C.
			/// </summary>
			private string byte2String(byte[] data)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(data.Length * 2);

				for (int x = 0; x < data.Length; ++x)
				{
					byte b = data[x];
					byte l = (byte)(b % 16);
					byte u = (byte)(b / 16);
					stringBuilder.Append(hexCodes[u]);
					stringBuilder.Append(hexCodes[l]);
				}

				return stringBuilder.ToString();
			}

			public actionType()
			{
			}

			public actionType(WindowHandlerConfig.actionType external, System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap> images)
			{
				this.path = new actionTypePath(external.path);
				this.window = new windowType(external.windows);
				this.KeyStrokes = external.KeyStrokes;
				// The enum is stored by its name so that ToExternal can parse it back.
				this.type = external.type.ToString();
				this.repeatCount = external.repeatCount;
				this.Notes = external.Notes;

				if (external.mScreenShot != null)
				{
					try
					{
						var bmpXML = new BMPXMLSerialization(external.mScreenShot);
						// The name is the MD5 of the JPEG bytes as 32 hex digits plus .bmp, so
						// identical encoded images produce the same name.
						byte[] hash = ((System.Security.Cryptography.HashAlgorithm)System.Security.Cryptography.CryptoConfig.CreateFromName("MD5")).ComputeHash(bmpXML.BMPBytes);
						this.screenShotFileName = byte2String(hash) + ".bmp";
						if (images.ContainsKey(screenShotFileName))
						{
							try
							{
								// When the name is already taken, its first character is raised by
								// one until the indexer throws for a missing key, and the empty
								// catch ends the loop there. A taken name starting with 3 becomes
								// one starting with 4, because char 51 + 1 is 52.
								while (images[screenShotFileName] != null)
								{
									this.screenShotFileName = (char)((this.screenShotFileName[0] + 1) % 256) + this.screenShotFileName.Substring(1);
								}
							}
							catch
							{
							}
						}
						images.Add(this.screenShotFileName, external.mScreenShot);
					}
					catch
					{
						// Any failure while encoding, hashing or adding leaves this action without
						// a screenshot instead of stopping the whole conversion.
						this.screenShotFileName = null;
					}
				}
				else
					this.screenShotFileName = null;
			}

			public override string ToString()
			{
				return type + "x" + repeatCount;
			}

			public WindowHandlerConfig. actionType ToExternal(WindowHandlerConfig. macroType pParent, System.Collections.Generic.Dictionary<string, System.Drawing.Bitmap> images)
			{
				System.Drawing.Bitmap shot;

				// A null or unknown screenshot name gives an action with no screenshot, which is
				// the case, for example, after a Load with loadImages false.
				if (screenShotFileName != null && images.ContainsKey(screenShotFileName))
					shot = images[screenShotFileName];
				else
					shot = null;

				WindowHandlerConfig.actionType retVal = new WindowHandlerConfig.actionType(
					this.path.ToExternal(),
					this.window.ToExternal(),
					this.KeyStrokes,
					ActionType.leftClick,
					this.repeatCount
					, shot
					, Notes
					, pParent);

				// The action is built with leftClick and then given a case-insensitive parse of
				// the stored name. A null or unparsable name keeps leftClick, while LEFTCLICK
				// reads back as leftClick.
				try
				{
					retVal.type = (ActionType)Enum.Parse(typeof(ActionType), type, true);
				}
				catch { }

				return retVal;
			}
		}


		/// <remarks/>
		public class actionTypePath
		{
			/// <remarks/>
			[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
			public windowType window;

			public actionTypePath()
			{
			}

			public actionTypePath(WindowHandlerConfig.actionTypePath external)
			{
				this.window = new windowType(external.window);
			}

			public WindowHandlerConfig.actionTypePath ToExternal()
			{
				return new WindowHandlerConfig. actionTypePath(this.window. ToExternal());
			}
		}


		/// <remarks/>
		public class windowType
		{
			/// <remarks/>
			[System.Xml.Serialization.XmlElementAttribute("window", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
			public windowType[] window;

			/// <remarks/>
			[System.Xml.Serialization.XmlAttributeAttribute("class")]
			public string className;

			/// <remarks/>
			[System.Xml.Serialization.XmlAttribute]
			public string title;

			public windowType()
			{
			}

			public windowType(WindowHandlerConfig.windowType external)
			{
				this.className = external.className;
				this.title = external.title;
				// Child windows are copied recursively. With none, the array stays null so that no
				// window child elements are written.
				if (external.windows.Count > 0)
				{
					this.window = new windowType[external.windows.Count];
					for (int x = 0; x < external.windows.Count; ++x)
					{
						WindowHandlerConfig.windowType w = external.windows[x];
						this.window[x] = new windowType(w);
					}
				}
			}

			/// <summary>
			/// Appends wt by copying the existing children into an array one element longer,
			/// treating a null array as empty.
			/// </summary>
			public void AddWindow(windowType wt)
			{
				if (this.window == null)
					this.window = new windowType[0];

				var old = this.window;
				this.window = new windowType[this.window.Length + 1];

				for (int x = 0; x < old.Length; ++x)
					this.window[x] = old[x];

				this.window[old.Length] = wt;
			}

			public WindowHandlerConfig.windowType ToExternal()
			{
				var retVal = new WindowHandlerConfig. windowType();
				retVal.className = this.className;
				retVal.title = this.title;
				// A null array, which comes from an element with no window children, gives an
				// empty windows list.
				if (this.window != null)
				{
					for (int x = 0; x < this.window.Length; ++x)
					{
						windowType w = this.window[x];
						retVal.windows.Add(w.ToExternal());
					}
				}
				return retVal;
			}
		}
	}
}
