/*
 * Wraps one file opened in a single mode chosen at construction, with line, delimited-line,
 * tree-node and byte reads and writes over it, plus two static directory walks. The constructor
 * creates a FileStream and one reader or writer on it, and each instance method uses only that one
 * object, so the mode must match the methods called, and CloseAll ends the use. Tree nodes
 * round-trip: the writers emit Text and/or Tag per node in the order the matching readers take
 * them back, and the readers gather nodes under a throwaway root before copying them to an array.
 * GetNumberOfFiles and DeleteAllFiles walk a directory tree with the same explicit stack, so the
 * count from one fits the progress bar the other drives.
 */
using System;
using System.Windows.Forms;

namespace TeldaLix.IO
{
	/// <summary>
	/// Summary description for FileIO.
	/// </summary>
	public class FileIO
	{
		/// <summary>
		/// Only the FileStream and the one wrapper picked by the constructor's mode are assigned;
		/// the other wrappers stay null for the life of the instance.
		/// </summary>
		private System.IO.FileStream m_FileStream;
		private System.IO.StreamReader m_StreamReader;
		private System.IO.StreamWriter m_StreamWriter;
		private System.IO.BinaryWriter m_BinaryWriter;
		private System.IO.BinaryReader m_BinaryReader;
		private string m_FileName = "";

		public FileIO(string FileName, Enumerations.Access RequiredFileAccess)
		{
			// Each case pairs one FileMode/FileAccess with one wrapper. An Access value not listed
			// here leaves every stream null while still recording the file name.
			switch (RequiredFileAccess)
			{
				case TeldaLix.Enumerations.Access.OpenBinaryRead	:	m_FileStream = new System.IO.FileStream(FileName, System.IO.FileMode.Open,   System.IO.FileAccess.Read);
																			m_BinaryReader = new System.IO.BinaryReader(m_FileStream);
																			break;
																		
				case TeldaLix.Enumerations.Access.OpenTextRead		:	m_FileStream = new System.IO.FileStream(FileName, System.IO.FileMode.Open,   System.IO.FileAccess.Read);
																			m_StreamReader = new System.IO.StreamReader(m_FileStream);
																			break;

				// FileMode.Create replaces an existing file's contents, so the three text-write
				// modes differ only in the encoding handed to the StreamWriter.
				case TeldaLix.Enumerations.Access.CreateUnicodeWrite:	m_FileStream = new System.IO.FileStream(FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
																			m_StreamWriter = new System.IO.StreamWriter(m_FileStream, System.Text.Encoding.Unicode);
																			break;

				case TeldaLix.Enumerations.Access.CreateUTF8Write	:	m_FileStream = new System.IO.FileStream(FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
																			m_StreamWriter = new System.IO.StreamWriter(m_FileStream, System.Text.Encoding.UTF8);
																			break;

				case TeldaLix.Enumerations.Access.CreateASCIIWrite	:	m_FileStream = new System.IO.FileStream(FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
																			m_StreamWriter = new System.IO.StreamWriter(m_FileStream, System.Text.Encoding.ASCII);
																			break;

				case TeldaLix.Enumerations.Access.CreateBinaryWrite	:	m_FileStream = new System.IO.FileStream(FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
																			m_BinaryWriter = new System.IO.BinaryWriter(m_FileStream);
																			break;

				// FileMode.Append creates the file if needed and writes after its current end;
				// this StreamWriter gets no explicit encoding, unlike the Create text modes above.
				case TeldaLix.Enumerations.Access.AppendText		:	m_FileStream = new System.IO.FileStream(FileName, System.IO.FileMode.Append, System.IO.FileAccess.Write);
																			m_StreamWriter = new System.IO.StreamWriter(m_FileStream);
																			break;
			}

			m_FileName = FileName;
		}

		public string FileName
		{
			get { return m_FileName; }
		}

		/// <summary>
		/// Wrappers are closed before the FileStream so a StreamWriter or BinaryWriter can flush
		/// its buffer into a still-open stream.
		/// </summary>
		public void CloseAll()
		{
			if (m_BinaryWriter  != null)  m_BinaryWriter.Close();
			if (m_BinaryReader  != null)  m_BinaryReader.Close();
			if (m_StreamWriter  != null)  m_StreamWriter.Close();
			if (m_StreamReader  != null)  m_StreamReader.Close();
			if (m_FileStream    != null)  m_FileStream.Close();
		}

		public string[] ReadTextFileToArray()
		{
			string[] ReadFileBackToArray = null;
			System.Collections.Specialized.StringCollection Lines = new System.Collections.Specialized.StringCollection();

			// Reads until ReadLine returns null at end of file. An empty file gives a zero-length
			// array, not null.
			string Line = m_StreamReader.ReadLine();
			while (Line != null)
			{
				Lines.Add(Line);
				Line = m_StreamReader.ReadLine();
			}

			ReadFileBackToArray = new string[Lines.Count];
			Lines.CopyTo(ReadFileBackToArray, 0);

			return ReadFileBackToArray;
		}

		public void WriteArrayToTextFile(string[] Array)
		{
			for (int i = 0; i < Array.Length; i++)
				m_StreamWriter.WriteLine(Array[i]);
		}
		
		/// <summary>
		/// A separator follows every element, the last included: {"a","b"} with ',' writes "a,b,".
		/// ReadCollectionFromTextLine relies on that trailing separator.
		/// </summary>
		public void WriteArrayToTextLine(string[] Array, Char Separator, bool NewLine)
		{
			for (int i = 0; i < Array.Length; i++)
				m_StreamWriter.Write(Array[i] + Separator);

			if (NewLine) m_StreamWriter.WriteLine("");
		}

		/// <summary>
		/// Expects a line to remain. Unlike ReadCollectionFromTextLine, the trailing empty element
		/// is kept: "a,b," gives {"a","b",""}.
		/// </summary>
		public string[] ReadTextLineToArray(Char Separator)
		{
			string Line = m_StreamReader.ReadLine();
			return Line.Split(Separator);
		}
		
		public void WriteStringCollectionToTextFile(System.Collections.Specialized.StringCollection Collection)
		{
			foreach (string Line in Collection)
				m_StreamWriter.WriteLine(Line);
		}


		/// <summary>
		/// Both writes two lines per node, Text then Tag; any ItemInfo other than Both or Text
		/// writes Tag only. Modes that write Tag need a non-null Tag on each node.
		/// </summary>
		public void WriteCollectionToTextFile(System.Windows.Forms.TreeNodeCollection Collection, TeldaLix.Enumerations.ItemInfo MyItemInfo)
		{
			for (int Item = 0; Item < Collection.Count; Item++)
			{
				if (MyItemInfo == TeldaLix.Enumerations.ItemInfo.Both)
				{
					m_StreamWriter.WriteLine(Collection[Item].Text);
					m_StreamWriter.WriteLine(Collection[Item].Tag.ToString());
				}
				else if (MyItemInfo == TeldaLix.Enumerations.ItemInfo.Text)
				{
					m_StreamWriter.WriteLine(Collection[Item].Text);
				}
				else
				{
					m_StreamWriter.WriteLine(Collection[Item].Tag.ToString());
				}
			}
		}


		/// <summary>
		/// Must be called with the same ItemInfo used for writing, since the lines are consumed one
		/// or two per node with nothing marking where a node starts.
		/// </summary>
		public System.Windows.Forms.TreeNode[] ReadCollectionFromTextFile(TeldaLix.Enumerations.ItemInfo MyItemInfo, int ImageIndex, int SelectedImageIndex)
		{
			// The dummy root only serves as a growable TreeNodeCollection; it is never returned.
			System.Windows.Forms.TreeNode RootNode = new System.Windows.Forms.TreeNode();	// Dummy RootNode
			string Line = "";
			System.Windows.Forms.TreeNode MyTreeViewItem;

			while (true)
			{
				MyTreeViewItem = new System.Windows.Forms.TreeNode();
				if (MyItemInfo == TeldaLix.Enumerations.ItemInfo.Both)
				{
						if ((Line = m_StreamReader.ReadLine()) == null) break;
						MyTreeViewItem.Text  = Line;
						// In Both mode a Text line with no Tag line after it ends the loop, and
						// that half-filled node is dropped.
						if ((Line = m_StreamReader.ReadLine()) == null) break;
						MyTreeViewItem.Tag   = Line;
						MyTreeViewItem.ImageIndex = ImageIndex;
						MyTreeViewItem.SelectedImageIndex   = SelectedImageIndex;
						RootNode.Nodes.Add(MyTreeViewItem);
				}
				else if (MyItemInfo == TeldaLix.Enumerations.ItemInfo.Text)
				{
					if ((Line = m_StreamReader.ReadLine()) == null) break;
					MyTreeViewItem.Text  = Line;
					MyTreeViewItem.ImageIndex = ImageIndex;
					MyTreeViewItem.SelectedImageIndex   = SelectedImageIndex;
					RootNode.Nodes.Add(MyTreeViewItem);
				}
				else
				{
					if ((Line = m_StreamReader.ReadLine()) == null) break;
					MyTreeViewItem.Tag  = Line;
					MyTreeViewItem.ImageIndex = ImageIndex;
					MyTreeViewItem.SelectedImageIndex   = SelectedImageIndex;
					RootNode.Nodes.Add(MyTreeViewItem);
				}
			}

			System.Windows.Forms.TreeNode[] ItemList = new System.Windows.Forms.TreeNode[RootNode.Nodes.Count];
			RootNode.Nodes.CopyTo(ItemList, 0);

			return ItemList;
		}
		
		/// <summary>
		/// Same separator rule as WriteArrayToTextLine: each Text or Tag is followed by the
		/// separator, so the line always ends with one.
		/// </summary>
		public void WriteCollectionToTextLine(System.Windows.Forms.TreeNodeCollection Collection, TeldaLix.Enumerations.ItemInfo MyItemInfo, Char Separator, bool NewLine)
		{
			for (int Item = 0; Item < Collection.Count; Item++)
			{
				if (MyItemInfo == TeldaLix.Enumerations.ItemInfo.Both)
				{
					m_StreamWriter.Write(Collection[Item].Text + Separator);
					m_StreamWriter.Write(Collection[Item].Tag.ToString() + Separator);
				}
				else if (MyItemInfo == TeldaLix.Enumerations.ItemInfo.Text)
				{
					m_StreamWriter.Write(Collection[Item].Text + Separator);
				}
				else
				{
					m_StreamWriter.Write(Collection[Item].Tag.ToString() + Separator);
				}
			}
			
			if (NewLine) m_StreamWriter.WriteLine();
		}

		public System.Windows.Forms.TreeNode[] ReadCollectionFromTextLine(TeldaLix.Enumerations.ItemInfo MyItemInfo, Char Separator, int ImageIndex, int SelectedImageIndex)
		{
			System.Windows.Forms.TreeNode RootNode = new System.Windows.Forms.TreeNode();	// Dummy RootNode
			string Line = m_StreamReader.ReadLine();
			// Splitting a line that ends in the separator yields a final empty element, for
			// example "x;C:\d\f.txt;" gives three elements.
			string[] StringArray = Line.Split(Separator);
			System.Windows.Forms.TreeNode MyTreeViewItem;

			// Stopping at Length-1 skips that final empty element; i advances inside each branch,
			// by two in Both mode and by one otherwise.
			for (int i = 0; i < StringArray.Length-1; /* skip */)
			{
				MyTreeViewItem = new System.Windows.Forms.TreeNode();
				if (MyItemInfo == TeldaLix.Enumerations.ItemInfo.Both)
				{
						MyTreeViewItem.Text  = StringArray[i++];
						MyTreeViewItem.Tag   = StringArray[i++];
						// In Both mode the stored Text is overwritten by the file-name part of the
						// Tag path, so "C:\d\f.txt" shows as "f.txt".
						MyTreeViewItem.Text  = System.IO.Path.GetFileName(MyTreeViewItem.Tag.ToString());
						MyTreeViewItem.ImageIndex = ImageIndex;
						MyTreeViewItem.SelectedImageIndex   = SelectedImageIndex;
						RootNode.Nodes.Add(MyTreeViewItem);
				}
				else if (MyItemInfo == TeldaLix.Enumerations.ItemInfo.Text)
				{
						MyTreeViewItem.Text  = StringArray[i++];
						MyTreeViewItem.ImageIndex = ImageIndex;
						MyTreeViewItem.SelectedImageIndex   = SelectedImageIndex;
						RootNode.Nodes.Add(MyTreeViewItem);
				}
				else
				{
						MyTreeViewItem.Tag  = StringArray[i++];
						MyTreeViewItem.ImageIndex = ImageIndex;
						MyTreeViewItem.SelectedImageIndex   = SelectedImageIndex;
						RootNode.Nodes.Add(MyTreeViewItem);
				}
			}

			System.Windows.Forms.TreeNode[] ItemList = new System.Windows.Forms.TreeNode[RootNode.Nodes.Count];
			RootNode.Nodes.CopyTo(ItemList, 0);

			return ItemList;
		}
		
		public string ReadLineOfText()
		{
			return m_StreamReader.ReadLine();
		}

		public void WriteLineOfText(string Text)
		{
			m_StreamWriter.WriteLine(Text);
		}

		public void WriteText(string Text)
		{
			m_StreamWriter.Write(Text);
		}


		/// <summary>
		/// The byte methods need the matching binary mode from the constructor; in any other mode
		/// the binary reader or writer is null.
		/// </summary>
		public byte ReadByte()
		{
			return m_BinaryReader.ReadByte();
		}

		public byte[] ReadBytes(int Count)
		{
			return m_BinaryReader.ReadBytes(Count);
		}

		public void WriteByte(byte MyByte)
		{
			m_BinaryWriter.Write(MyByte);
		}

		public void WriteBytes(byte[] bytes)
		{
			m_BinaryWriter.Write(bytes);
		}

	    /// <summary>
	    /// Returns one unit per directory below Path plus one per file anywhere in the tree.
	    /// Example: root holds r.txt and folder A holding a.txt; A has no subfolders so it adds 1
	    /// and a.txt adds 1, then the empty stack selects the root, whose r.txt adds 1, giving 3.
	    /// </summary>
	    public static int GetNumberOfFiles(string Path)
		{
			int FilesFoundInAllDirectories = 0;
			System.IO.DirectoryInfo RootDirectoryInfo = new System.IO.DirectoryInfo(Path);
			System.IO.DirectoryInfo[] ChildDirectory  = RootDirectoryInfo.GetDirectories();

			//Stack that stores all the remaining arrays 
			//For each of the directory found
			System.Collections.Stack Directories= new System.Collections.Stack();
			// The outer loop never ends on its own: when the stack is empty after the root's files
			// are counted, Pop throws and the catch below returns the total.
			try
			{
				//Through the childerns of the different folders
				for(int k = 0;;)
				{
					//Loops through the different directories found
					for(;k<ChildDirectory.Length;k++)
					{
						System.IO.DirectoryInfo tempDirectoryInfo = ChildDirectory[k];
						// A directory with subfolders is entered depth first; a leaf directory is
						// counted and its files counted right here.
						if(tempDirectoryInfo.GetDirectories().Length > 0)
						{								
							// Three items go on per descent, resume index, sibling array, then the
							// entered path, and are popped back in reverse order.
							Directories.Push(k+1);
							Directories.Push(ChildDirectory);
							Directories.Push(ChildDirectory[k].FullName);
							
							ChildDirectory = ChildDirectory[k].GetDirectories();								
							// Set to -1 because the for loop's k++ runs next, starting the child
							// array at 0.
							k=-1;
							FilesFoundInAllDirectories = FilesFoundInAllDirectories + 1;
						} 
						else
						{
							System.IO.FileInfo[] FilesInChildDirectory = ChildDirectory[k].GetFiles();
							FilesFoundInAllDirectories = FilesFoundInAllDirectories + 1;
							foreach(System.IO.FileInfo ChildFile in FilesInChildDirectory)
							{
								FilesFoundInAllDirectories = FilesFoundInAllDirectories + 1;	
							}
						}
					}
					// The popped path is the directory whose children were just finished; its own
					// files are counted only now, after its subtree.
					System.IO.DirectoryInfo ChildOfDirectory = null;
					if(Directories.Count != 0)
					{
						ChildOfDirectory = new System.IO.DirectoryInfo((string)Directories.Pop());
					}
					else
					{
						ChildOfDirectory = RootDirectoryInfo;
					}
					System.IO.FileInfo[] ChildFiles = null;
					ChildFiles = ChildOfDirectory.GetFiles();
					foreach(System.IO.FileInfo chld in ChildFiles)
					{
						FilesFoundInAllDirectories = FilesFoundInAllDirectories + 1;	
					}
					// Restores the parent's sibling array and the index after the entered
					// directory, resuming the walk where it left off.
					ChildDirectory = (System.IO.DirectoryInfo[])Directories.Pop();
					k = (int)Directories.Pop();
				}
			}
			catch
			{/*Don't worry Stack empty exception will be thrown*/}
	
			// Any exception, not only the empty-stack Pop, ends the walk here with the total
			// counted so far.
			return FilesFoundInAllDirectories;
		}

		/// <summary>
		/// This walks the tree the same way as GetNumberOfFiles and raises the progress bar by the
		/// same units, so that count fits the bar's Maximum.
		/// </summary>
		public static void DeleteAllFiles(string Path,Label lblFileInfo,ProgressBar prbProgress)
		{
			System.IO.DirectoryInfo RootDirectoryInfo = new System.IO.DirectoryInfo(Path);
			System.IO.DirectoryInfo[] ChildDirectory  = RootDirectoryInfo.GetDirectories();

			//Stack that stores all the remaining arrays 
			//For each of the directory found
			System.Collections.Stack Directories= new System.Collections.Stack();
			// The expected empty-stack Pop once the root's files are deleted is rethrown as
			// "Finished". Callers must catch it as the normal end.
			try
			{
				//Through the childerns of the different folders
				for(int k = 0;;)
				{
					//Loops through the different directories found
					for(;k<ChildDirectory.Length;k++)
					{
						System.IO.DirectoryInfo tempDirectoryInfo = ChildDirectory[k];
						if(tempDirectoryInfo.GetDirectories().Length > 0)
						{								
							// Pushes the same three items in the same order as GetNumberOfFiles,
							// so the number of progress steps matches that count.
							Directories.Push(k+1);
							Directories.Push(ChildDirectory);
							Directories.Push(ChildDirectory[k].FullName);

							ChildDirectory = ChildDirectory[k].GetDirectories();								
							k=-1;
							// One step per directory entered and per leaf directory, mirroring the
							// +1 units of GetNumberOfFiles.
							prbProgress.Value = prbProgress.Value + 1;	
						} 
						else
						{
							System.IO.FileInfo[] FilesInChildDirectory = ChildDirectory[k].GetFiles();							
							prbProgress.Value = prbProgress.Value + 1;	
							foreach(System.IO.FileInfo ChildFile in FilesInChildDirectory)
							{
								lblFileInfo.Text = ChildFile.FullName;
								prbProgress.Value = prbProgress.Value + 1;	
								System.IO.File.Delete(ChildFile.FullName);	
							}
						}
					}
					// Files of the directory just finished are deleted after its subtree; with the
					// stack empty this is the root, whose directory itself is kept.
					System.IO.DirectoryInfo ChildOfDirectory = null;
					if(Directories.Count != 0)
					{
						ChildOfDirectory = new System.IO.DirectoryInfo((string)Directories.Pop());
					}
					else
					{						
						ChildOfDirectory = RootDirectoryInfo; 
					}
					System.IO.FileInfo[] ChildFiles = null;
					ChildFiles = ChildOfDirectory.GetFiles();
					foreach(System.IO.FileInfo chld in ChildFiles)
					{
						lblFileInfo.Text = chld.FullName;
						prbProgress.Value = prbProgress.Value + 1;	
						System.IO.File.Delete(chld.FullName);	
					}
					// After these pops k points past the directory just finished, so
					// ChildDirectory[k - 1] below is that directory.
					ChildDirectory = (System.IO.DirectoryInfo[])Directories.Pop();
					k = (int)Directories.Pop();
					// After a subtree is emptied of files, the directory that led into it is
					// removed together with its now file-less subfolders. The bar is raised by
					// their number, up to its Maximum.
					if(ChildDirectory[k - 1].GetDirectories().Length > 0)
					{
						prbProgress.Value = Math.Min(prbProgress.Maximum, prbProgress.Value + ChildDirectory[k - 1].GetDirectories().Length); 
						System.IO.Directory.Delete(ChildDirectory[k - 1].FullName,true); 
					}
				}
			}
			catch(InvalidOperationException)
			{
				// Only InvalidOperationException, which the empty-stack Pop raises, becomes
				// "Finished"; IO errors from deleting propagate unchanged.
				throw new Exception("Finished");
			}
	
		}
	}
}
