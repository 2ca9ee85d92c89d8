/*
 * Maps values from a JSON file onto registered reader components in a Crestron program. Readers
 * call Configure with a processor ID to join the shared static registry, and call AddRequest to
 * list JSON paths. A FileProcessor configured with the same ID and a file path is linked to those
 * readers. Once a read is requested and the processor is configured, it loads or creates the file
 * and parses it into a JObject kept in a static dictionary keyed by processor ID. It then resolves
 * each reader's paths against that object and fires the reader's callback once per path, while
 * WriteFile saves the stored object back and per-ID debug flags gate console output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using Crestron.SimplSharp.Reflection;
using Crestron.SimplSharp.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace PrivaVan
{
	#region ClassDefs
	/// <summary>
	/// Holds the process-wide component list; every member is static, so all processors and readers
	/// in the program share it.
	/// </summary>
	public class RegistrationUtility
	{
		/// <summary>
		/// Guards additions to _components in Register.
		/// </summary>
		static CCriticalSection registrationLock = new CCriticalSection();
		/// <summary>
		/// Counts distinct components added by Register; it is not a processor's ID and serves only
		/// as the debug-flag key in this class's exception messages.
		/// </summary>
		static int ProcessorID = 0;
		public static List<IComponent> _components = new List<IComponent>();
		public static void Register(IComponent component)
		{
			try
			{
				registrationLock.Enter();
				// A component already in the list is neither added again nor counted, so repeated
				// Configure calls on one reader leave the list unchanged.
				if (!_components.Contains(component))
				{
					ProcessorID++;
					_components.Add(component);
				}
				
			}
			catch (Exception e)
			{
                GlobalDebugger.DebugPrint((ushort)ProcessorID, "Exception Occurred in RegistrationUtility.Register : " + e.Message);
				ErrorLog.Exception("Exception Occurred in RegistrationUtility.Register",e);
			}
			finally
			{
				registrationLock.Leave();
			}
		}

		/// <summary>
		/// Returns a new list of the components whose ProcessorID matches, e.g. readers configured
		/// with 1, 1 and 2 give two entries for ID 1; it returns null only if the search throws,
		/// which ReadMyFile checks for.
		/// </summary>
		public static List<IComponent> GetComponents(ushort ProcessorID)
		{
			try
			{
				return (_components.FindAll(x => (x.ProcessorID == ProcessorID))).ToList();
			}
			catch (Exception e)
			{
				GlobalDebugger.DebugPrint(ProcessorID, "Exception Occurred in RegistrationUtility.GetComponenets : " + e.Message);
				ErrorLog.Exception("Exception Occurred in RegistrationUtility.GetComponenets",e);
				return null;
			}
		}
		/// <summary>
		/// Hands the processor to each component already registered under its ID; components
		/// registered later are not linked here, though ReadMyFile still finds them at read time.
		/// </summary>
		public static void RegisterProcessor(IProcessor processor)
		{
			try
			{
				var components = GetComponents(processor.ProcessorID);
				foreach (var component in components)
				{
					component.SetProcessor(processor);
				}
			}
			catch (Exception e)
			{
                GlobalDebugger.DebugPrint((ushort)ProcessorID, "Exception Occurred in RegistrationUtility.RegisterComponenet : " + e.Message);
				ErrorLog.Exception("Exception Occurred in RegistrationUtility.RegisterComponent",e);
			}
		}
	}

	/// <summary>
	/// Per-processor-ID switches for diagnostic output, set through FileProcessor.SetDebug.
	/// </summary>
	public static class GlobalDebugger
	{
		public static Dictionary<ushort,bool> debugFlags = new Dictionary<ushort, bool>();

		public static void DebugPrint(ushort ProcessorID,string message)
		{
			bool enabled;
			// An ID with no entry leaves enabled at false, so output stays off until SetDebug is
			// called for that ID.
			debugFlags.TryGetValue(ProcessorID, out enabled);
			Debug.WriteIf(enabled, message);
			if(enabled)
			{
				CrestronConsole.PrintLine(message);
			}
		}
	}

	/// <summary>
	/// One JSON path request: ReadMyFile fills requestToken from requestString and the getters
	/// convert it for the callback; a path that matched nothing leaves the token null, which reads
	/// as an empty string or 0.
	/// </summary>
	public class ComponentObject
	{
		/// <summary>
		/// Index given to AddRequest as PathIndex, so the callback can tell which output a value
		/// belongs to.
		/// </summary>
		public ushort ID;
		public string requestString;
		public JToken requestToken;
		public string StringValue{ get 
		{
			try 
			{
				if(requestToken != null)
				{
					// Trims any leading or trailing double-quote characters from the token text;
					// objects and arrays come back as their JSON text.
					return requestToken.ToString().Trim('"');
				}
				else
				{
					return "";
				}
			}
			catch
			{
				return "";	
			}
		} 
		}
		
		public ushort AnalogValue { get 
		{
			try
			{
				if(requestToken != null)
				{
					// Parses the token text as an unsigned 16-bit number: 42 gives 42, while "-1",
					// "70000", "3.5" or non-numeric text throw and are logged below, returning 0.
					return ushort.Parse(requestToken.ToString());
				}
				else
				{
					return 0;
				}
			}
			catch (Exception e)
			{
				ErrorLog.Exception("Exception encountered while converting ComponentObject.AnalogValue",e);
				return 0;
			}
			
		}
		
		}
		public ushort DigitalValue{ get
		{
			try
			{
				if(requestToken != null)
				{
					// Truthiness follows the JSON type: true, any positive float or integer, or
					// the string "true" in any case give 1, while false, zero, negatives, other
					// strings such as "yes" and all other types give 0; integers beyond the int
					// range throw on the cast and also give 0.
					switch(requestToken.Type)
					{
						case (JTokenType.Boolean):
						{
							return ((bool)(requestToken)) == true ? (ushort)1 : (ushort)0;
						}
						case (JTokenType.Float):
						{
							return (float)(requestToken) > 0 ? (ushort)1 : (ushort)0;
						}
						case (JTokenType.Integer):
						{
							return (int)(requestToken) > 0 ? (ushort)1 : (ushort)0;
						}
						case (JTokenType.String):
						{
							return (((string)(requestToken)).Equals("True",StringComparison.OrdinalIgnoreCase)) ? (ushort)1 : (ushort)0;
						}
						default:
						{
							return 0;
						}
					}
				}
				else
				{
					return 0;
				}
			}
			catch(Exception e)
			{
                ErrorLog.Exception("Exception encountered while converting ComponentObject.IntValue", e);
                return 0;
			}
			
		}
		}
	}

	/// <summary>
	/// Owns one JSON file for one processor ID: ReadFile loads it and pushes values to readers, and
	/// WriteFile saves the stored JObject back.
	/// </summary>
	public class FileProcessor : IProcessor
	{		
		private string _FileContents;
		private string _FilePath;
		private ushort _ProcessorID;
		/// <summary>
		/// Hash text of the contents last loaded or created; ReadMyFile compares against it to skip
		/// reparsing an unchanged file.
		/// </summary>
		private string localFileHash;
		private bool _readerReady;
		private bool _readRequested;
		private string myResource;

		/// <summary>
		/// Both flags' setters call CheckReaderStatus, so a read runs as soon as the second becomes
		/// true; a ReadFile issued before ConfigureProcessor is held until configuration sets
		/// readerReady.
		/// </summary>
		private bool readerReady
		{
			get
			{
				return _readerReady;
			}
			set
			{
				_readerReady = value;
				CheckReaderStatus();
			}
		}

		private string fileString;
		private bool readRequested
		{
			get
			{
				return _readRequested;
			}
			set
			{
				_readRequested = value;
				CheckReaderStatus();
			}
		}

		private JObject myJObject = new JObject();
		/// <summary>
		/// Static, so file creation and writing are serialized across every FileProcessor instance,
		/// not just this one.
		/// </summary>
		private static CCriticalSection fileLock = new CCriticalSection();
		
		/// <summary>
		/// Parsed file contents per processor ID, shared by all instances; two processors
		/// configured with the same ID share one entry.
		/// </summary>
		public static Dictionary<ushort,JObject> objectDictionary = new Dictionary<ushort,JObject>();
		private List<JObject> jObjects;

		public string FileContents
		{
			get
			{
				return _FileContents;
			}
			set
			{
				_FileContents = value;	
			}
		}
		public string FilePath
		{
			get
			{
				return _FilePath;
			}
			set{ _FilePath = value;}
			
		}

		/// <summary>
		/// Creates the file holding an empty JSON object when absent and records its hash, so the
		/// following BuildObject yields an empty JObject in which every path resolves to null.
		/// </summary>
		private void CreateFile()
		{
			try
			{
				fileLock.Enter();
				if(!File.Exists(FilePath))
				{
					using (FileStream openFile = File.Create(FilePath))
					{
						openFile.Write("{}",Encoding.UTF8);
						GlobalDebugger.DebugPrint(ProcessorID,String.Format("File {0} has been created as an empty JSON",FilePath));
						localFileHash = generateHash(readJson());
					}
				}
			}
			catch (Exception e)
			{
                GlobalDebugger.DebugPrint(ProcessorID, "Exception Occurred in FileProcessor.CreateFile : " + e.Message);
                ErrorLog.Exception("Exception Occurred in FileProcessor.CreateFile", e);
			}
			finally
			{
				fileLock.Leave();
			}
		}

		/// <summary>
		/// Seeds a missing file from an embedded resource: fileType 1 and 2 select the two bundled
		/// client lists, and any other value leaves myResource as it was.
		/// </summary>
		private void CreateDemoFile(int fileType)
		{
			try
			{
				switch(fileType)
				{
					case 1:
					{
						myResource = "PrivaVan.CommercialClients.json";
						break;
					}
					case 2:
					{
						myResource = "PrivaVan.ResidentialClients.json";
						break;
					}
				}
				
				// The resource is read before the lock is taken, so only the existence check and
				// the write are serialized.
				Assembly _assembly = Assembly.GetExecutingAssembly();
				string resourceContents;
				Stream _ResourceStream = _assembly.GetManifestResourceStream(myResource);

				using (StreamReader reader = new StreamReader(_ResourceStream))
				{
					resourceContents = reader.ReadToEnd();
				}
				fileLock.Enter();
				if(!File.Exists(FilePath))
				{
					using(FileStream openFile = File.Create(FilePath))
					{
						openFile.Write(resourceContents,Encoding.UTF8);
						GlobalDebugger.DebugPrint(ProcessorID,String.Format("File {0} has been created with Demo Data",FilePath));
						localFileHash = generateHash(readJson());
					}
				}
			}
			catch (Exception e)
			{
                GlobalDebugger.DebugPrint(ProcessorID, "Exception Occurred in FileProcessor.CreateDemoFile : " + e.Message);
                ErrorLog.Exception("Exception Occurred in FileProcessor.CreateDemoFile", e);
			}
			finally
			{
				fileLock.Leave();
			}
		}

		/// <summary>
		/// Only sets the flag; the read then runs right here if the processor is already
		/// configured, otherwise when ConfigureProcessor finishes.
		/// </summary>
		public void ReadFile()
		{
            readRequested = true;
            
        }

		/// <summary>
		/// The first call for an ID (no dictionary entry) parses an existing file or creates one:
		/// paths containing myDemo1.json or myDemo2.json get demo data, any other path gets {}.
		/// Later calls hash the current text and reparse only when it differs from localFileHash,
		/// then every reader under this ID is refreshed.
		/// </summary>
		public void ReadMyFile()
		{
			try
			{
				if(!objectDictionary.ContainsKey(ProcessorID))
				{
					if(File.Exists(FilePath))
					{
                        CrestronConsole.PrintLine("filepath is {0} and I do exist", FilePath);
                        BuildObject(readJson());
						localFileHash = generateHash(readJson());
					}
					// A separate check, so when the first branch ran the file exists and this is
					// skipped; it runs only when the file was absent at the start.
					if(!File.Exists(FilePath))
					{
                        CrestronConsole.PrintLine("filepath is {0} and I do NOT exist", FilePath);
						if(FilePath.Contains("myDemo1.json"))
						{
                            CreateDemoFile(1);
							BuildObject(readJson());
						}
						else if (FilePath.Contains("myDemo2.json"))
						{
                            CreateDemoFile(2);
							BuildObject(readJson());
						}
						else
						{
							CreateFile();
							BuildObject(readJson());
						}
					}
				}
				else
				{
                    string tempHash = generateHash(readJson());
                    if(tempHash != localFileHash)
					{
						BuildObject(readJson());
						localFileHash = tempHash;
					}
				}

				// Readers are fetched at read time, so ones registered after ConfigureProcessor
				// still receive values.
				var components = RegistrationUtility.GetComponents(ProcessorID);
				if(components != null)
				{
					foreach (IComponent component in components)
					{
						if(component is IComponentReader)
						{
							var reader = (IComponentReader)component;
							var tempObject = new JObject();
							if(objectDictionary.ContainsKey(ProcessorID))
							{
								tempObject = objectDictionary[ProcessorID];
								foreach (var r in reader.componentObjects)
								{
									// Each stored path, e.g. "clients[0].name", is resolved
									// against the whole parsed object; an unmatched path gives
									// null, while a malformed path throws and ends the whole read
									// in the catch below.
									r.requestToken = tempObject.SelectToken(r.requestString);
								}
								reader.updateValues();
							}
							else
							{
								// Reached when parsing failed on first load, since BuildObject
								// then adds no entry.
								GlobalDebugger.DebugPrint(ProcessorID, "Unable to find an appropriate JObject.");
							}
						}
					}
				}
				else
				{
                    GlobalDebugger.DebugPrint(ProcessorID, "Unable to find any Components assigned to this Processor");
                }
			}
			catch (Exception e)
			{
                GlobalDebugger.DebugPrint(ProcessorID, "Exception Occurred in FileProcessor.ReadFile : " + e.Message);
                ErrorLog.Exception("Exception Occurred in FileProcessor.ReadFile", e);
			}
			finally
			{
				// Clearing the flag runs CheckReaderStatus again, but with the request false it
				// does not start another read; the next ReadFile sets it again.
				readRequested = false;
			}
		}

		/// <summary>
		/// Overwrites the file with the compact serialization of this ID's stored JObject and
		/// returns without touching the file when no entry exists. localFileHash is not updated
		/// here, so a later read reparses if the written text differs from what was last loaded.
		/// </summary>
		public void WriteFile()
		{
			try
			{
				fileLock.Enter();
				JObject temp;
				if(!objectDictionary.TryGetValue(ProcessorID,out temp))
				{
					GlobalDebugger.DebugPrint(ProcessorID, String.Format("Key {0} does not exist in the dictionary", ProcessorID));
					return;
				}
				var writeContents = JsonConvert.SerializeObject(temp);
				using (FileStream stream = new FileStream(FilePath, FileMode.Create, FileAccess.Write))
				{
					StreamWriter writer = new StreamWriter(stream);
					writer.Write(writeContents);
					writer.Flush();
					writer.Close();
					GlobalDebugger.DebugPrint(ProcessorID,String.Format("File {0} has been written successfully",FilePath));
				}
			}
			catch (Exception e)
			{
                GlobalDebugger.DebugPrint(ProcessorID, "Exception Occurred in FileProcessor.WriteFile : " + e.Message);
                ErrorLog.Exception("Exception Occurred in FileProcessor.WriteFile", e);
			}
			finally
			{
				fileLock.Leave();
			}
		}

		public ushort ProcessorID
		{
			get
			{
				return _ProcessorID;
			}
			set
			{
				_ProcessorID = value;
			}
		}

		/// <summary>
		/// Sets the ID and path, links already-registered readers, then marks the processor ready;
		/// readerReady is set outside the try, so a failure during registration still lets reads
		/// proceed.
		/// </summary>
		public void ConfigureProcessor(ushort ProcessorID, string JsonSource)
		{
			try
			{
				this.ProcessorID = ProcessorID;
				FilePath = JsonSource;
				RegistrationUtility.RegisterProcessor(this);
			}
			catch (Exception e)
			{
                GlobalDebugger.DebugPrint(this.ProcessorID, "Exception Occurred in FileProcessor.ConfigureProcessor : " + e.Message);
                ErrorLog.Exception("Exception Occurred in FileProcessor.ConfigureProcessor", e);
			}
			readerReady = true;
		}

		

		/// <summary>
		/// Any nonzero status turns console output on for this ID, e.g. 1 or 5 enable it and 0
		/// disables it; an ID not yet in the table is added.
		/// </summary>
		public void SetDebug(ushort debugStatus)
		{
			try
			{
				CrestronConsole.PrintLine("debugStatus: " + debugStatus);
				if(!GlobalDebugger.debugFlags.ContainsKey(ProcessorID))
				{
					GlobalDebugger.debugFlags.Add(ProcessorID,debugStatus > 0);
				}
				else
				{
                    GlobalDebugger.debugFlags[ProcessorID] = debugStatus > 0;
				}
			}
			catch (Exception e)
			{
                GlobalDebugger.DebugPrint(ProcessorID, "Exception Occurred in FileProcessor.SetDebug : " + e.Message);
                ErrorLog.Exception("Exception Occurred in FileProcessor.SetDebug", e);
			}
		}

		/// <summary>
		/// Replaces this ID's stored JObject with a fresh parse; text that is not a JSON object
		/// throws in JObject.Parse and is logged, leaving any earlier entry in place.
		/// </summary>
		private void BuildObject(string data)
		{
			try
			{
                GlobalDebugger.DebugPrint(ProcessorID, "Creating JObject from file");
                var tempObject = JObject.Parse(data);
				if(!objectDictionary.ContainsKey(ProcessorID))
				{
					objectDictionary.Add(ProcessorID,tempObject);
                }
				else
				{
					objectDictionary[ProcessorID] = tempObject;
                }
			}
			catch (Exception e)
			{
                GlobalDebugger.DebugPrint(ProcessorID, "Exception Occurred in FileProcessor.BuildObject : " + e.Message);
                ErrorLog.Exception("Exception Occurred in FileProcessor.BuildObject", e);
			}
		}
		
		/// <summary>
		/// Turns the MD5 digest of the UTF-8 text into a string by decoding the digest bytes as
		/// UTF-8; the result is only compared against localFileHash.
		/// </summary>
		private string generateHash(string data)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(data);
			using (MD5 md5 = new MD5CryptoServiceProvider())
			{
				bytes = md5.ComputeHash(bytes);
				return Encoding.UTF8.GetString(bytes,0,bytes.Length);
			}
		}

		/// <summary>
		/// Returns the file's full text; a missing file throws, and the callers' catch blocks log
		/// it.
		/// </summary>
		private string readJson()
		{
            string content;
			using (StreamReader reader = new StreamReader(FilePath))
			{
				content = reader.ReadToEnd();
				reader.Close();
                return content;
			}
		}

		/// <summary>
		/// Runs ReadMyFile only when a read has been requested and ConfigureProcessor has finished.
		/// </summary>
		private void CheckReaderStatus()
		{
			if(_readRequested && _readerReady)
			{
				ReadMyFile();
			}
		}
	}
	/// <summary>
	/// Lists JSON path requests for one processor ID and passes each resolved ComponentObject to
	/// the updateData callback.
	/// </summary>
	public class ComponentReader : IComponent, IComponentReader
	{	

		private updateHandler _updateData;
		private IProcessor _myProcessor;
		private ushort _ProcessorID;
		private List<ComponentObject> _componentObjects;

		/// <summary>
		/// Called once per request on every read, including requests whose path matched nothing.
		/// </summary>
		public delegate void updateHandler(ComponentObject componenetObject);
		public updateHandler updateData
		{
			get
			{
				return _updateData;
			}
			set
			{
				_updateData = value;
			}
		}

		public IProcessor myProcessor
		{
			get
			{
				return _myProcessor;
			}
			set
			{
				_myProcessor = value;
			}
		}

		public ushort ProcessorID
		{
			get
			{
				return _ProcessorID;
			}
			set
			{
				_ProcessorID = value;
			}
		}

		public List<ComponentObject> componentObjects
		{
			get
			{
				return _componentObjects;
			}
			set
			{
				_componentObjects = value;
			}
		}

		public ComponentReader()
		{
			componentObjects = new List<ComponentObject>();
		}

		/// <summary>
		/// The ID given here must equal the FileProcessor's ID for this reader to be linked and
		/// refreshed.
		/// </summary>
		public void Configure(ushort ProcessorID)
		{
			try
			{
				this.ProcessorID = ProcessorID;
				RegistrationUtility.Register(this);
			}
			catch (Exception e)
			{
				GlobalDebugger.DebugPrint(ProcessorID, "Exception Occurred in ComponentReader.Configure : " + e.Message);
				ErrorLog.Exception("Exception Occurred in ComponentReader.Configure",e);
			}
		}

		public void SetProcessor(IProcessor newProcessor)
		{
			try
			{
				myProcessor = newProcessor;
			}
			catch (Exception e)
			{
                GlobalDebugger.DebugPrint(ProcessorID, "Exception Occurred in ComponentReader.SetProcessor : " + e.Message);
				ErrorLog.Exception("Exception Occurred in ComponentReader.SetProcessor",e);
			}
		}

		/// <summary>
		/// Does nothing without a callback; an exception thrown by the callback stops the loop, so
		/// later requests in the list miss that update.
		/// </summary>
		public void updateValues()
		{
			try
			{
				if(updateData != null)
				{
					foreach (var componentObject in componentObjects)
					{
						updateData.Invoke(componentObject);
					}
				}
			}
			catch (Exception e)
			{
                GlobalDebugger.DebugPrint(ProcessorID, "Exception Occurred in ComponentReader.updateValues : " + e.Message);
				ErrorLog.Exception("Exception Occurred in ComponentReader.updateValues",e);
			}
		}

		/// <summary>
		/// Null or empty paths are ignored; the same path or index may be added more than once,
		/// giving one callback per entry.
		/// </summary>
		public void AddRequest(string JsonPath, ushort PathIndex)
		{
			try
			{
				if(JsonPath != null)
				{
					if(JsonPath.Length > 0)
					{
						var newRequest = new ComponentObject();
						newRequest.requestString = JsonPath;
						newRequest.ID = PathIndex;
						componentObjects.Add(newRequest);
					}
				}
			}
			catch (Exception e)
			{
                GlobalDebugger.DebugPrint(ProcessorID, "Exception Occurred in ComponentReader.AddRequest : " + e.Message);
                ErrorLog.Exception("Exception Occurred in ComponentReader.AddRequest", e);
			}
		}
	}
	#endregion
}
