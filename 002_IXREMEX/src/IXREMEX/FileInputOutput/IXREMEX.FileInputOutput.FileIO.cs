using System;
using System.Text;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.IO;
using IXREMEX.Enumerations;

namespace IXREMEX.FileInputOutput
{
	/// <summary>
	/// Wraps one open file. The constructor's Access value decides which reader or writer exists,
	/// and every read or write method uses only that one.
	/// </summary>
	public class FileIO
	{
		#region Variables

		/// <summary>
		/// The actual .Net FileStream
		/// </summary>
		private FileStream m_FileStream;

		/// <summary>
		/// Used when reading text based files
		/// </summary>
		private StreamReader m_StreamReader;
				
		/// <summary>
		/// Used when writing to text based files
		/// </summary>
		private StreamWriter m_StreamWriter;

		/// <summary>
		/// Reference to the .NET BinaryWriter. Used when writing
		/// to a binary based file
		/// </summary>
		private BinaryWriter m_BinaryWriter;

		/// <summary>
		/// Reference to the .NET BinaryReader. Used when reading from
		/// to a binary based file
		/// </summary>
		private BinaryReader m_BinaryReader;

		/// <summary>
		/// The name of the opened file
		/// </summary>
		private string m_FileName = "";

		#endregion
		#region Construction

		/// <summary>
		/// An Access value with no case leaves every stream null, and later calls then throw
		/// NullReferenceException.
		/// </summary>
		public FileIO(string FileName , Access RequiredFileAccess)
		{
			// determine the operation we are going to perform on the file
			switch(RequiredFileAccess)
			{
				case Access.OpenBinaryRead:
					
					// create the stream reader, and open the file for reading - only
					m_FileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);

					// create the binar reader
					m_BinaryReader = new BinaryReader(m_FileStream);
					
					break;

				case Access.OpenTextRead:

					// create the stream reader, and open the file for reading - only
					m_FileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);

					// create the stream reader
					m_StreamReader = new StreamReader(m_FileStream);
					
					break;

				case Access.CreateUnicodeWrite:

					// open the file with write access
					m_FileStream = new FileStream(FileName, FileMode.Create, FileAccess.Write);

					// create the stream writer
					m_StreamWriter = new StreamWriter(m_FileStream , Encoding.Unicode);

					break;

				case Access.CreateUTF8Write:

					// open the file with write access
					m_FileStream = new FileStream(FileName, FileMode.Create, FileAccess.Write);

					// create the stream writer
					m_StreamWriter = new StreamWriter(m_FileStream , Encoding.UTF8);

					break;

				case Access.CreateASCIIWrite:

					// open the file with write access
					m_FileStream = new FileStream(FileName, FileMode.Create, FileAccess.Write);

					// create the stream writer
					m_StreamWriter = new StreamWriter(m_FileStream , Encoding.ASCII);

					break;

				case Access.CreateBinaryWrite:

					// open the file with write access
					m_FileStream = new FileStream(FileName, FileMode.Create, FileAccess.Write);

					// create the stream writer
					m_BinaryWriter = new BinaryWriter(m_FileStream);

					break;

				case Access.AppendText:

					// open the file with write access
					m_FileStream = new FileStream(FileName, FileMode.Append, FileAccess.Write);

					// create the stream writer
					m_StreamWriter = new StreamWriter(m_FileStream);

					break;

			}

			// store the name of the opened file
			m_FileName = FileName;
		}

		#endregion
		#region Public properties

		public string FileName
		{
			get
			{
				return m_FileName;
			}
		}

		#endregion
		#region Public methods

		/// <summary>
		/// Closes all the handles to the opened files
		/// </summary>
		public void CloseAll()
		{
			if(m_BinaryWriter != null)
			{
				m_BinaryWriter.Close();
			}
			
			if(m_BinaryReader != null)
			{
				m_BinaryReader.Close();
			}

			if(m_StreamWriter != null)
			{
				m_StreamWriter.Close();
			}
			
			if(m_StreamReader != null)
			{
				m_StreamReader.Close();
			}
			
			if(m_FileStream != null)
			{
				m_FileStream.Close();
			}
		}

		/// <summary>
		/// Reads each line of the file into a string array
		/// </summary>
		/// <returns></returns>
		public string[] ReadTextFileToArray()
		{
			string[] ReturnValue = null;

			// create a temporary collection to hold the strings
			StringCollection Lines = new StringCollection();
			
			// read in a line of text
			string Line = m_StreamReader.ReadLine();

			// loop until we pass the last line
			while(Line != null)
			{
				// add the text to the collection
				Lines.Add(Line);

				// read in the next line of text
				Line = m_StreamReader.ReadLine();
			}

			// create the exact array number
			ReturnValue = new string[Lines.Count];

			// copy the collection to the array
			Lines.CopyTo(ReturnValue , 0);

			// return the array to the calling proc
			return ReturnValue;
		}

		/// <summary>
		/// Writes an array of text to the file - Each array item is 
		/// written to its own line in the file
		/// </summary>
		/// <param name="Array"></param>
		public void WriteArrayToTextFile(string[] Array)
		{
			// loop through the array
			for(int i = 0;i < Array.Length;i ++)
			{
				m_StreamWriter.WriteLine(Array[i]);
			}
		}
		
		/// <summary>
		/// Writes an array of text to the file - Each array item is
		/// is seperated by a special seperator
		/// </summary>
		/// <param name="Array"></param>
		/// <param name="Separator"></param>
		/// <param name="NewLine"></param>
		public void WriteArrayToTextLine(string[] Array , char Separator , bool NewLine)
		{
			// loop through the array
			for(int i = 0;i < Array.Length;i ++)
			{
				m_StreamWriter.Write(Array[i] + Separator);
			}

			// if the caller wants to forcibly add a new line character
			if(NewLine == true)
			{
				m_StreamWriter.WriteLine("");
			}
		}
				
		/// <summary>
		/// Read a line from the file, and split the line into tokens. Each toke
		/// is added to the array
		/// </summary>
		/// <param name="Separator"></param>
		/// <returns></returns>
		public string[] ReadTextLineToArray(char Separator)
		{
			// At end of file ReadLine returns null and the Split below throws
			// NullReferenceException.
			return m_StreamReader.ReadLine().Split(Separator);
		}

		//##################################################################
		// TreeView file I/O
		//##################################################################
		/// <summary>
		/// Writes each string of the collection to the file - one line at a time
		/// </summary>
		/// <param name="Collection"></param>
		public void WriteStringCollectionToTextFile(StringCollection Collection)
		{
			foreach(string CurrentItem in Collection)
			{
				m_StreamWriter.WriteLine(CurrentItem);
			}
		}
		
		/// <summary>
		/// Takes a collection of TreeNodes, and writes the text of the
		/// nodes to a file - one line at a time
		/// </summary>
		/// <param name="Collection"></param>
		/// <param name="MyItemInfo"></param>
		public void WriteCollectionToTextFile(TreeNodeCollection Collection , ItemInfo MyItemInfo)
		{
			for(int i =0;i < Collection.Count;i ++)
			{
				if(MyItemInfo == ItemInfo.Both)
				{
					m_StreamWriter.WriteLine(Collection[i].Text);
					m_StreamWriter.WriteLine(Collection[i].Tag.ToString());
				}
				else if(MyItemInfo == ItemInfo.Text)
				{
					m_StreamWriter.WriteLine(Collection[i].Text);
				}
				else
				{
					m_StreamWriter.WriteLine(Collection[i].Tag.ToString());
				}
			}
		}

		/// <summary>
		/// Reads nodes until end of file. In Both mode each node takes two lines, text then tag,
		/// and a final text line with no tag line is dropped.
		/// </summary>
		public TreeNode[] ReadCollectionFromTextFile(ItemInfo MyItemInfo , int ImageIndex , int SelectedImageIndex)
		{
			TreeNode RootNode = new TreeNode();
			string Line = "";

			while(true)
			{
				TreeNode NewNode = new TreeNode();

				if(MyItemInfo == ItemInfo.Both)
				{
					if((Line = m_StreamReader.ReadLine()) == null)
					break;

					NewNode.Text = Line;
					
					if((Line = m_StreamReader.ReadLine()) == null)
					break;

					NewNode.Tag = Line;
					NewNode.ImageIndex = ImageIndex;
					NewNode.SelectedImageIndex = SelectedImageIndex;

					RootNode.Nodes.Add(NewNode);
				}
				else if(MyItemInfo == ItemInfo.Text)
				{
					if((Line = m_StreamReader.ReadLine()) == null)
					break;

					NewNode.Text = Line;
					NewNode.ImageIndex = ImageIndex;
					NewNode.SelectedImageIndex = SelectedImageIndex;
				
					RootNode.Nodes.Add(NewNode);
				}
				else
				{
					if((Line = m_StreamReader.ReadLine()) == null)
					break;

					NewNode.Tag = Line;
					NewNode.ImageIndex = ImageIndex;
					NewNode.SelectedImageIndex = SelectedImageIndex;

					RootNode.Nodes.Add(NewNode);
				}
			}

			TreeNode[] Nodes = new TreeNode[RootNode.Nodes.Count];

			// copy the collection into an array
			RootNode.Nodes.CopyTo(Nodes , 0);

			return Nodes;
		}
	
		/// <summary>
		/// Takes a collection of TreeNodes, and writes the text of the nodes
		/// to a file - each node is seperated from the other by a special character
		/// passed in the argument.
		/// </summary>
		/// <param name="Collection"></param>
		/// <param name="MyItemInfo"></param>
		/// <param name="Separator"></param>
		/// <param name="NewLine"></param>
		public void WriteCollectionToTextLine(TreeNodeCollection Collection , ItemInfo MyItemInfo, char Separator , bool NewLine)
		{
			for(int i =0;i < Collection.Count;i ++)
			{
				if(MyItemInfo == ItemInfo.Both)
				{
					m_StreamWriter.Write(Collection[i].Text + Separator);
					m_StreamWriter.Write(Collection[i].Tag.ToString() + Separator);
				}
				else if(MyItemInfo == ItemInfo.Text)
				{
					m_StreamWriter.Write(Collection[i].Text + Separator);
				}
				else
				{
					m_StreamWriter.Write(Collection[i].Tag.ToString() + Separator);
				}
			}

			// forcibly add a new line to the end of the string
			if(NewLine == true)
			{
				m_StreamWriter.WriteLine();
			}
		}

		/// <summary>
		/// Expects one line where every item is followed by the separator, as
		/// WriteCollectionToTextLine writes it. "a,b," splits to ["a","b",""], so the loop stops
		/// before the empty last token.
		/// </summary>
		public TreeNode[] ReadCollectionFromTextLine(ItemInfo MyItemInfo , char Separator , int ImageIndex , int SelectedImageIndex)
		{
			TreeNode RootNode = new TreeNode();

			string[] Items = m_StreamReader.ReadLine().Split(Separator);

			for(int i = 0;i < Items.Length - 1;)
			{
				TreeNode NewNode = new TreeNode();

				if(MyItemInfo == ItemInfo.Both)
				{
					NewNode.Text = Items[i ++];
					NewNode.Tag = Items[i ++];
					// In Both mode the stored text is replaced by the file-name part of the tag,
					// so "C:\x\y.cs" shows as "y.cs".
					NewNode.Text = Path.GetFileName(NewNode.Tag.ToString());
					NewNode.ImageIndex = ImageIndex;
					NewNode.SelectedImageIndex = SelectedImageIndex;

					// add the new node to the root node
					RootNode.Nodes.Add(NewNode);
				}
				else if(MyItemInfo == ItemInfo.Text)
				{
					NewNode.Text = Items[i ++];
					NewNode.ImageIndex = ImageIndex;
					NewNode.SelectedImageIndex = SelectedImageIndex;

					// add the new node to the root node
					RootNode.Nodes.Add(NewNode);
				}
				else
				{
					NewNode.Tag = Items[i ++];
					NewNode.ImageIndex = ImageIndex;
					NewNode.SelectedImageIndex = SelectedImageIndex;

					// add the new node to the root node
					RootNode.Nodes.Add(NewNode);
				}
			}

			TreeNode[] Nodes = new TreeNode[RootNode.Nodes.Count];

			// copy the collection into an array
			RootNode.Nodes.CopyTo(Nodes , 0);

			return Nodes;
		}

		//##################################################################
		// Single line text I/O
		//##################################################################
		/// <summary>
		/// Read a single line of text from the file
		/// </summary>
		/// <returns></returns>
		public string ReadLineOfText()
		{
			return m_StreamReader.ReadLine();
		}

		/// <summary>
		/// Write a line of text to the file - a new line character is added to the end of the text
		/// </summary>
		/// <param name="Text"></param>
		public void WriteLineOfText(string Text)
		{
			m_StreamWriter.WriteLine(Text);
		}

		public void WriteText(string Text)
		{
			m_StreamWriter.Write(Text);
		}

		//##################################################################
		// Binary I/O
		//##################################################################
		/// <summary>
		/// Reads a single byte from the current file
		/// </summary>
		/// <returns></returns>
		public byte ReadByte()
		{
			return m_BinaryReader.ReadByte();
		}
		
		/// <summary>
		/// Read the number of bytes specified from the current file
		/// </summary>
		/// <param name="Count"></param>
		/// <returns></returns>
		public byte[] ReadBytes(int Count)
		{
			return m_BinaryReader.ReadBytes(Count);
		}

		/// <summary>
		/// Writes a single byte to the current file
		/// </summary>
		/// <param name="MyByte"></param>
		public void WriteByte(byte MyByte)
		{
			m_BinaryWriter.Write(MyByte);
		}

		/// <summary>
		/// Writes the specified byte arrary to the current file
		/// </summary>
		/// <param name="bytes"></param>
		public void WriteBytes(byte[] bytes)
		{
			m_BinaryWriter.Write(bytes);
		}

		/// <summary>
		/// Counts every directory below Path plus every file, including those in Path itself, to
		/// size the progress bar. For a root with one file and one leaf subfolder holding two
		/// files: the subfolder gives 1 + 2 = 3, the root files give 1, and the result is 4.
		/// </summary>
		public static int GetNumberOfFiles(string Path)
		{
			int CurrentFileNo = 0;

			// Initialize a new DirectoryInfo:
			DirectoryInfo di = new DirectoryInfo(Path);

			// Get all of the subdirectories into a DirectoryInfo array
			DirectoryInfo[] subDirs = di.GetDirectories();

			// Create a stack to store the DirectoryInfo objects	
			Stack dirStack = new Stack();
			
			try
			{ 
				int StartIndex = 0;

				// Each descent pushes three entries: the resume index, the current array, then the
				// child path. The loop ends only when Pop hits an empty stack and throws, and the
				// catch then returns the count.
				while(true)
				{
					//start where we left off (0) 
					for(int j=StartIndex; j<subDirs.Length; j ++) 
					{ 
						//if there are subdirectories
						if(subDirs[j].GetDirectories().Length > 0)
						{ 
							dirStack.Push( j+1 );					
							dirStack.Push( subDirs ); 
							dirStack.Push( subDirs[j].FullName ); 
							subDirs = subDirs[j].GetDirectories();
							// Set to -1 so the increment restarts the scan at index 0 of the child
							// array.
							j=-1; //start over 
							CurrentFileNo ++;
						} 
						else
						{
							// get all the files in the main directory or SubDirectory 
							FileInfo[] files = subDirs[j].GetFiles();
							CurrentFileNo ++;

							foreach(FileInfo files1 in files)
							{
								CurrentFileNo ++;
							}
						} 
					} 


					DirectoryInfo fromStack = null;
					if( dirStack.Count != 0 )
					{	
						fromStack = new DirectoryInfo( dirStack.Pop().ToString() );
					} 
					else 
					{
						fromStack = di;
					}

					// get all the files in the main directory or SubDirectory 
					FileInfo[] DirFiles = fromStack.GetFiles();

					foreach(FileInfo DirFile in DirFiles)
					{
						CurrentFileNo ++;
					}
					subDirs = (DirectoryInfo[])dirStack.Pop();
					StartIndex = (int)dirStack.Pop(); 
				}
			}
			catch
			{}

			return CurrentFileNo;
		}

		/// <summary>
		/// Walks the tree in the same order as GetNumberOfFiles and advances the bar the same way,
		/// so the two totals match. It deletes files as it goes, and ends by throwing "Finished".
		/// </summary>
		public static void DeleteAllFiles(string Path , Label lblFileInfo , ProgressBar prbProgress)
		{
			// Initialize a new DirectoryInfo:
			DirectoryInfo di = new DirectoryInfo(Path);

			// Get all of the subdirectories into a DirectoryInfo array
			DirectoryInfo[] subDirs = di.GetDirectories();

			// Create a stack to store the DirectoryInfo objects	
			Stack dirStack = new Stack();
			
			try
			{ 
				int StartIndex = 0;

				while(true)
				{
					//start where we left off (0) 
					for(int j=StartIndex; j<subDirs.Length; j ++) 
					{ 
						// if the current subdir has more subdirs...
						if(subDirs[j].GetDirectories().Length > 0)
						{ 
							dirStack.Push( j+1 );					
							dirStack.Push( subDirs ); 
							dirStack.Push( subDirs[j].FullName ); 
							subDirs = subDirs[j].GetDirectories();
							
							// start back at the beginning...
							j=-1; 
							
							// incremet the progress bar
							ShowProgress(lblFileInfo , prbProgress , null);
						} 
						else
						{
							// get all the files in the main directory or SubDirectory 
							FileInfo[] files = subDirs[j].GetFiles();

							// increment the progress bar
							ShowProgress(lblFileInfo , prbProgress , null);

							foreach(FileInfo CurrentFile in files)
							{
								// show the file and increment the progress bar
								ShowProgress(lblFileInfo , prbProgress , CurrentFile.FullName);
								File.Delete(CurrentFile.FullName);
							}
						} 
					} 

					// get the directory under the directory
					DirectoryInfo fromStack = null;
					if( dirStack.Count != 0 )
					{	
						// Top entry is the path of the directory whose children were just
						// finished, so its own files are deleted next.
						fromStack = new DirectoryInfo( dirStack.Pop().ToString() );
					}
					else 
					{
						fromStack = di;
					} 
				
					// get all the files in the main directory or SubDirectory 
					FileInfo[] DirFiles = fromStack.GetFiles();
						
					// delete the files
					foreach(FileInfo DirFile in DirFiles)
					{
						// show the file and increment the progress bar
						ShowProgress(lblFileInfo , prbProgress , DirFile.FullName);

						// delete the file
						File.Delete(DirFile.FullName);
					}

					// remove the current directory from the stack
					subDirs = (DirectoryInfo[])dirStack.Pop();
					// StartIndex - 1 is the index of the directory just finished in its parent's
					// array, and any subfolders still left under it are removed in one call; the
					// bar has already stepped for each of them on the way down.
					StartIndex = (int)dirStack.Pop(); 
					
					// if the finished directory still has sub directories, delete them
					if(subDirs[StartIndex-1].GetDirectories().Length > 0)
					{
						// delete the current directory and its contents
						Directory.Delete(subDirs[StartIndex-1].FullName , true);
					}
				}
			}
			catch(InvalidOperationException)
			{
				// the stack ran empty after the top folder's own files: tell the caller that the
				// deletion has finished; any other error reaches the caller as it is
				throw new Exception("Finished");
			}
		}

		#endregion
		#region Private methods

		/// <summary>
		/// Names FileName in the label, unless it is null, and steps the bar. Once their window
		/// exists this is done on the thread that shows it, and waited for: under Mono a change
		/// made from another thread races that thread's painting of the label and the bar.
		/// </summary>
		private static void ShowProgress(Label lblFileInfo , ProgressBar prbProgress , string FileName)
		{
			MethodInvoker Change = delegate
			{
				if(FileName != null)
				{
					lblFileInfo.Text = FileName;
				}

				prbProgress.Value ++;
			};

			if(prbProgress.IsHandleCreated)
			{
				prbProgress.EndInvoke(prbProgress.BeginInvoke(Change));
			}
			else
			{
				Change();
			}
		}

		#endregion
	}
}
