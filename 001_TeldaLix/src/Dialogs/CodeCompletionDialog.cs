/*
 * Builds an on-disk code completion database by reflecting over the System*.dll assemblies and
 * mscorlib.dll in the runtime directory. Clicking Start creates a CodeCompletion folder under the
 * given directory and sizes the progress bar from a type count. It then walks each qualifying type
 * and writes one .cci text file per type under CodeCompletion\Namespace\FirstLetter. For each
 * class, the shared m_MemberInfo list is cleared and then filled in order: constructors, public
 * properties and methods, a "******" separator, then non-public properties and protected methods;
 * enums get their value names instead. A second click, on the relabelled Finish button, sets
 * Success and closes.
 */
using System;
using System.Drawing;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;

using TeldaLix;
using TeldaLix.IO;
using TeldaLix.Enumerations;

namespace TeldaLix.Dialogs
{
  public class CodeCompletionDialog : System.Windows.Forms.Form
	{
    private string m_InitialDirectory = "";
    /// <summary>
    /// Stays empty until CreateAutoCompleteDirectory succeeds; it then ends with a backslash, so
    /// later code appends namespace and file names straight onto it.
    /// </summary>
    private string m_AutoCompleteDirectory = "";

    private bool m_Display = true;
    /// <summary>
    /// Defaults to false, so closing through Leave or a directory failure reports failure; only the
    /// Finish click sets it true.
    /// </summary>
    private bool m_Success;

    /// <summary>
    /// Shared buffer for one type's database lines: cleared per type, filled by the Process
    /// methods, searched by MemberAlreadyPresent and written out by WriteMemberInfoToDatabase.
    /// </summary>
    private StringCollection m_MemberInfo = new StringCollection();
    private System.Windows.Forms.PictureBox m_CDataBasePicBox;
    private System.Windows.Forms.Label m_CInstructionLabel2;
    private System.Windows.Forms.Button m_CLeaveButton;
    private System.Windows.Forms.GroupBox m_CProgressGroupBox;
    private System.Windows.Forms.ProgressBar m_CCodeCompletionProgressBar;
    private System.Windows.Forms.Label m_CInstructionLabel1;
    private System.Windows.Forms.Button m_CStartButton;
    private System.ComponentModel.Container components;
    private System.Windows.Forms.ImageList FormImageList;
    
    /// <summary>
    /// The directory is only stored here; nothing touches the disk until Start is clicked.
    /// </summary>
    public CodeCompletionDialog(String InitialDirectory)
	  {
      m_InitialDirectory = InitialDirectory;

      InitializeComponent();
    }
	  
    /// <summary>
    /// A caller-settable flag that starts as true.
    /// </summary>
    public Boolean Display
    {
      get {return m_Display;}
      set {m_Display = value;}
    }

    /// <summary>
    /// Read-only to callers; it becomes true only when the Finish button closes the dialog.
    /// </summary>
    public Boolean Success
    {
      get {return m_Success;}
    }

    protected override void Dispose( bool disposing )
		{
			if( disposing )
				if( components != null )
					components.Dispose();

			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
    {
      this.m_CDataBasePicBox = new System.Windows.Forms.PictureBox();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager("TeldaLix-Dialogs-CodeCompletionDialog", System.Reflection.Assembly.GetExecutingAssembly());
      this.m_CInstructionLabel2 = new System.Windows.Forms.Label();
      this.m_CLeaveButton = new System.Windows.Forms.Button();
      this.m_CProgressGroupBox = new System.Windows.Forms.GroupBox();
      this.m_CCodeCompletionProgressBar = new System.Windows.Forms.ProgressBar();
      this.m_CInstructionLabel1 = new System.Windows.Forms.Label();
      this.m_CStartButton = new System.Windows.Forms.Button();
      this.FormImageList = new System.Windows.Forms.ImageList();
      this.SuspendLayout();
      // 
      // m_CDataBasePicBox
      // 
      this.m_CDataBasePicBox.Location = new System.Drawing.Point(408, 20);
      this.m_CDataBasePicBox.Name = "m_CDataBasePicBox";
      this.m_CDataBasePicBox.Size = new System.Drawing.Size(94, 113);
      this.m_CDataBasePicBox.Image = ((System.Drawing.Image)(resources.GetObject("$m_CDataBasePicBox.Image")));
      // 
      // m_CInstructionLabel2
      // 
      this.m_CInstructionLabel2.Location = new System.Drawing.Point(16, 72);
      this.m_CInstructionLabel2.Name = "m_CInstructionLabel2";
      this.m_CInstructionLabel2.Size = new System.Drawing.Size(384, 32);
      this.m_CInstructionLabel2.TabIndex = 1;
      this.m_CInstructionLabel2.Text = "If you do not wish to create it now then you will be asked again when you next us" +
          "e C#Studio.";
      // 
      // m_CLeaveButton
      // 
      this.m_CLeaveButton.Location = new System.Drawing.Point(216, 248);
      this.m_CLeaveButton.Name = "m_CLeaveButton";
      this.m_CLeaveButton.Size = new System.Drawing.Size(112, 24);
      this.m_CLeaveButton.TabIndex = 4;
      this.m_CLeaveButton.Text = "Leave till next time";
      // 
      // m_CProgressGroupBox
      // 
      this.m_CProgressGroupBox.Controls.Add(this.m_CCodeCompletionProgressBar);
      this.m_CProgressGroupBox.Enabled = false;
      this.m_CProgressGroupBox.Location = new System.Drawing.Point(16, 168);
      this.m_CProgressGroupBox.Name = "m_CProgressGroupBox";
      this.m_CProgressGroupBox.Size = new System.Drawing.Size(488, 56);
      this.m_CProgressGroupBox.TabIndex = 2;
      this.m_CProgressGroupBox.Text = "Code Completion Progress";
      // 
      // m_CCodeCompletionProgressBar
      // 
      this.m_CCodeCompletionProgressBar.Location = new System.Drawing.Point(16, 24);
      this.m_CCodeCompletionProgressBar.Name = "m_CCodeCompletionProgressBar";
      this.m_CCodeCompletionProgressBar.Size = new System.Drawing.Size(456, 16);
      // 
      // m_CInstructionLabel1
      // 
      this.m_CInstructionLabel1.Location = new System.Drawing.Point(16, 16);
      this.m_CInstructionLabel1.Name = "m_CInstructionLabel1";
      this.m_CInstructionLabel1.Size = new System.Drawing.Size(384, 40);
      this.m_CInstructionLabel1.TabIndex = 5;
      this.m_CInstructionLabel1.Text = @"In order to use Code Completion a Code Completion Database for the Base Class Libraries (BCL) needs to be created. This creation process can take several minutes and will require around 70 MB of disk space.";
      // 
      // m_CStartButton
      // 
      this.m_CStartButton.Location = new System.Drawing.Point(360, 248);
      this.m_CStartButton.Name = "m_CStartButton";
      this.m_CStartButton.Size = new System.Drawing.Size(128, 24);
      this.m_CStartButton.TabIndex = 3;
      this.m_CStartButton.Text = "Start Code Completion";
      // 
      // FormImageList
      // 
      this.FormImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
      for (int ImageNumber = 1; ImageNumber <= 63; ImageNumber++)
      {
        this.FormImageList.Images.Add((System.Drawing.Image)(resources.GetObject("$FormImageList.Image" + ImageNumber)));
      }
      // 
      // CodeCompletionDialog
      // 
      this.Size = new System.Drawing.Size(532, 316);
      this.ControlBox = false;
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.m_CDataBasePicBox,
                                                                  this.m_CInstructionLabel2,
                                                                  this.m_CLeaveButton,
                                                                  this.m_CProgressGroupBox,
                                                                  this.m_CInstructionLabel1,
                                                                  this.m_CStartButton});
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CodeCompletionDialog";
      this.ShowInTaskbar = false;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Code Completion Database Creation Wizard";
      this.m_CStartButton.Click += new EventHandler(m_CStartButton_Clicked);
      this.m_CLeaveButton.Click += new EventHandler(m_CLeaveButton_Clicked);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Closing here leaves any partially written database on disk as it is and reports failure
    /// through Success.
    /// </summary>
    private void m_CLeaveButton_Clicked(Object sender, System.EventArgs e)
    {
      m_Success = false;
      this.Close();    
    }

    private void m_CStartButton_Clicked(Object sender, System.EventArgs e)
    {
      // The button caption doubles as the wizard state: any caption other than "Finish" means the
      // build has not run yet.
      if (m_CStartButton.Text != "Finish")
      {
        // Both buttons are disabled so the build cannot be started twice or abandoned midway.
        m_CStartButton.Enabled = false;
        m_CLeaveButton.Enabled = false;

        if (CreateAutoCompleteDirectory() == true)
        {
          m_CProgressGroupBox.Enabled = true;
          // The maximum must be set before the build, because the build advances the bar once for
          // every type it visits.
          m_CCodeCompletionProgressBar.Maximum = CalcTotalTypes();

          // Runs synchronously on the UI thread, so the handler does not return until every
          // assembly has been processed.
          BuildDatabaseFromAssembly();

          this.Text = "Code Completion finished";
          // Forces the bar to full, whatever number of increments the build made.
          m_CCodeCompletionProgressBar.Value = m_CCodeCompletionProgressBar.Maximum;
          m_CInstructionLabel1.Text = "Code Completion Database has been created. Click finish to exit this wizard.";
          m_CInstructionLabel2.Visible = false;

          m_CStartButton.Text = "Finish";
          m_CStartButton.Enabled = true;
        }
        else
        {
          MessageBox.Show("Cannot create directory for Code Completion Database.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
          this.Close();
        }
      }
      else
      {
        m_Success = true;
        this.Close();
      }
    }

    /// <summary>
    /// Returns false on any exception from directory creation, so the caller can show an error
    /// instead of building into a missing folder.
    /// </summary>
    private Boolean CreateAutoCompleteDirectory()
    {
      try
      {
        System.IO.Directory.CreateDirectory(m_InitialDirectory + "\\CodeCompletion");
        m_AutoCompleteDirectory = m_InitialDirectory + "\\CodeCompletion\\";
        return (true);
      }
      catch (Exception)
      {
        return (false);
      }
    }

    /// <summary>
    /// Counts every type, not just the ones later written, so the total matches the per-type
    /// increments in BuildDatabaseFromAssembly.
    /// </summary>
    private int CalcTotalTypes()
    {
      int Count = 0;
      String SystemPath = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
      System.IO.DirectoryInfo MyInfo = new System.IO.DirectoryInfo(SystemPath);
      System.IO.FileInfo[] MyFileInfo = MyInfo.GetFiles();
      foreach (System.IO.FileInfo CurrentFileInfo in MyFileInfo)
      {
        // The extension is upper-cased so that ".dll" and ".DLL" both match.
        if (CurrentFileInfo.Name.StartsWith("System") && CurrentFileInfo.Extension.ToUpper() == ".DLL")
        {
          Count += CalcIndividualAssemblyTypesTotal(CurrentFileInfo.FullName);
        }
      }
      // mscorlib.dll does not start with "System", so it is counted separately rather than twice.
      Count += CalcIndividualAssemblyTypesTotal(SystemPath + "\\mscorlib.dll");
      return (Count);
    }

    /// <summary>
    /// An assembly that cannot be loaded, or whose types cannot be listed, contributes 0 instead of
    /// stopping the count.
    /// </summary>
    private int CalcIndividualAssemblyTypesTotal(String FileName)
    {
      int Count = 0;

      try
      {
        System.Reflection.Assembly MyAssembly = System.Reflection.Assembly.LoadFile(FileName);
        System.Type[] MyAssemblyTypes = MyAssembly.GetTypes();
        Count = MyAssemblyTypes.Length;
      }
      catch (Exception)
      {
      }
      return (Count);
    }

    private void BuildDatabaseFromAssembly()
    {
      String SystemPath = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
      System.IO.DirectoryInfo MyInfo = new System.IO.DirectoryInfo(SystemPath);
      System.IO.FileInfo[] MyFileInfo = MyInfo.GetFiles();
      foreach (System.IO.FileInfo CurrentFileInfo in MyFileInfo)
      {
        // Covers the same file set as CalcTotalTypes: System*.dll plus mscorlib.dll.
        if ((CurrentFileInfo.Name.StartsWith("System") && CurrentFileInfo.Extension.ToUpper() == ".DLL")
          || (CurrentFileInfo.Name == "mscorlib.dll"))
        {
          // An exception anywhere inside one assembly abandons that assembly's remaining types and
          // moves on to the next file.
          try
          {
            System.Reflection.Assembly MyAssembly = System.Reflection.Assembly.LoadFile(CurrentFileInfo.FullName);
            System.Type[] MyAssemblyTypes = MyAssembly.GetTypes();
            foreach (System.Type CurrentAssemblyType in MyAssemblyTypes)
            {
              // Names starting with anything other than an uppercase ASCII letter, such as '<' or
              // '_', are skipped, as are types outside the System namespaces.
              if ((CurrentAssemblyType.Name[0] >= 'A') && (CurrentAssemblyType.Name[0] <= 'Z')
                && ((CurrentAssemblyType.Namespace != null) && (CurrentAssemblyType.Namespace.StartsWith("System"))))
              {
                // Any single lowercase letter makes the name eligible for the class branch; a name
                // made only of capitals, digits and symbols is left out of it.
                Boolean NameHasNoLowercase = true;
                for (int Count = 0; Count < CurrentAssemblyType.Name.Length; Count++)
                {
                  if ((CurrentAssemblyType.Name[Count] >= 'a') && (CurrentAssemblyType.Name[Count] <= 'z'))
                  {
                    NameHasNoLowercase = false;
                    break;
                  }
                }

                // Only non-interface, non-enum types whose name has a lowercase letter get a
                // member file; enums go to the next branch whatever their casing, and interfaces
                // get nothing.
                if ((!CurrentAssemblyType.IsInterface) && (!NameHasNoLowercase) && (!CurrentAssemblyType.IsEnum))
                {
                  System.IO.Directory.CreateDirectory(m_AutoCompleteDirectory + CurrentAssemblyType.Namespace + "");

                  // The file name goes through SystemTypes, so System.String is stored under
                  // System\s as "string" and System.Int32 under System\i as "int".
                  String Name = SystemTypes(CurrentAssemblyType.Name);
                  if (System.IO.File.Exists(m_AutoCompleteDirectory + CurrentAssemblyType.Namespace + "\\" + Name[0] + "\\" + Name) == false)
                  {
                    // Clearing is required because the buffer still holds the previous type's
                    // lines.
                    m_MemberInfo.Clear();
                    ProcessConstructorsOfType(CurrentAssemblyType);
                    ProcessPropertiesOfType(CurrentAssemblyType, false);
                    ProcessMethodsOfType(CurrentAssemblyType, false);
                    // Separates the public section (constructors, properties, methods) from the
                    // non-public one that follows.
                    m_MemberInfo.Add("******");
                    ProcessPropertiesOfType(CurrentAssemblyType, true);
                    ProcessMethodsOfType(CurrentAssemblyType, true);

                    WriteMemberInfoToDatabase(CurrentAssemblyType.Namespace, Name);
                  }
                }
                else if (CurrentAssemblyType.IsEnum == true)
                {
                  // This builds the same path as m_AutoCompleteDirectory plus the namespace.
                  System.IO.Directory.CreateDirectory(m_InitialDirectory + "\\CodeCompletion\\" + CurrentAssemblyType.Namespace + "");
                  
                  if (System.IO.File.Exists(m_AutoCompleteDirectory + CurrentAssemblyType.Namespace + "\\" + CurrentAssemblyType.Name[0] + "\\" + CurrentAssemblyType.Name) == false)
                  {
                    m_MemberInfo.Clear();
                    // Enum names are not passed through SystemTypes, unlike class names.
                    ProcessEnumNames(CurrentAssemblyType);
                    WriteMemberInfoToDatabase(CurrentAssemblyType.Namespace, CurrentAssemblyType.Name);
                  }
                }
              }
              // Runs for every type visited, whether or not a file was written, keeping step with
              // CalcTotalTypes.
              m_CCodeCompletionProgressBar.Value++;
            }
          }
          catch (Exception)
          {}
        }
      }
    }

    /// <summary>
    /// Writes one line holding every public instance constructor, each as Name(params) and
    /// separated by ':'. With two constructors, one empty and one taking an int named capacity, the
    /// line becomes ".ctor():.ctor(int capacity)" once the trailing colon is trimmed. A type with
    /// none gets "NONE".
    /// </summary>
    private void ProcessConstructorsOfType(System.Type MyType)
    {
      System.Reflection.ConstructorInfo[] MyCI = MyType.GetConstructors(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

      if (MyCI.Length > 0)
      {
        String Line = "";

        foreach (System.Reflection.ConstructorInfo CurrentConstructor in MyCI)
        {
          Line += CurrentConstructor.Name + "(";

          System.Reflection.ParameterInfo[] MyParameterInfo = CurrentConstructor.GetParameters();
          String TempLine = "";
          foreach (System.Reflection.ParameterInfo MyCurrentParameterInfo in MyParameterInfo)
          {
            TempLine += SystemTypes(MyCurrentParameterInfo.ParameterType.Name) + " " + MyCurrentParameterInfo.Name + ", ";
          }
          Line += TempLine.TrimEnd(new char[] {',', ' '}) + "):";
        }
        m_MemberInfo.Add(Line.TrimEnd(new char[] {':'}));
      }
      else
      {
        m_MemberInfo.Add("NONE");
      }
    }

    /// <summary>
    /// Each line is prefix:Namespace.type:Name:type Name plus an accessor tail, with prefix "0:"
    /// for public and "2:" for non-public. A public read-only Int32 Count becomes
    /// "0:System.int:Count:int Count {get}".
    /// </summary>
    private void ProcessPropertiesOfType(System.Type MyType, Boolean Private)
    {
      System.Reflection.PropertyInfo[] MyPI;
      String Line = "";
      String TempLine = "";

      if (Private == true)
      {
        Line = "2:";
        MyPI = MyType.GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance
          | System.Reflection.BindingFlags.NonPublic);
      }
      else
      {
        Line = "0:";
        MyPI = MyType.GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance
          | System.Reflection.BindingFlags.Public);
      }
          
      foreach (System.Reflection.PropertyInfo CurrentProperty in MyPI)
      {
        TempLine = Line;
        if (SystemTypes(CurrentProperty.PropertyType.Name) != "void")
        {
          TempLine += CurrentProperty.PropertyType.Namespace + "." + SystemTypes(CurrentProperty.PropertyType.Name)
            + ":";
        }
        else
        {
          TempLine += "void:";
        }
        TempLine += CurrentProperty.Name + ":" + SystemTypes(CurrentProperty.PropertyType.Name) + " " +
          CurrentProperty.Name;
        // Any property that is not both readable and writable, write-only included, is recorded
        // with " {get}".
        if ((CurrentProperty.CanRead == true) && (CurrentProperty.CanWrite == true))
        {
          TempLine += " {get; set}";
        }
        else
        {
          TempLine += " {get}";
        }
        m_MemberInfo.Add(TempLine);
      }
    }

    /// <summary>
    /// Enum files begin with "NONE" in the constructor slot, followed by one "1:void:Name" line per
    /// value name.
    /// </summary>
    private void ProcessEnumNames(System.Type MyType)
    {
      String[] EnumNames = Enum.GetNames(MyType);

      m_MemberInfo.Add("NONE");
      for (int Count = 0; Count < EnumNames.Length; Count++)
      {
        m_MemberInfo.Add("1:" + "void:" + EnumNames[Count]);
      }
    }

    /// <summary>
    /// Public methods get prefix "1:"; in the non-public pass only protected (IsFamily) methods are
    /// kept, with prefix "3:". Events become "4:void:Name" lines. Property accessors (get/set) and
    /// operators (op_) are left out.
    /// </summary>
    private void ProcessMethodsOfType(System.Type MyType, Boolean Private)
    {
      System.Reflection.MethodInfo[] MyMI;
      String Line = "";
      
      if (Private == true)
      {
        Line = "3:";
        MyMI = MyType.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static
          | System.Reflection.BindingFlags.NonPublic);
      }
      else
      {
        Line = "1:";
        MyMI = MyType.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance
          | System.Reflection.BindingFlags.Public);
      }
      // Types with no public instance constructor have their methods declared on System.Object
      // left out.
      int ConstructorCount = MyType.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Length;

      int Position = 0;
      for (int Count = 0; Count < MyMI.Length; Count++)
      {
        System.Reflection.MethodInfo CurrentMethod = MyMI[Count];
        String CurrentLine = "";
        
        if ((Private == true && CurrentMethod.IsFamily)
          || (Private == false))
        {
          // The prefix test is case-sensitive, so AddRange is not affected; the following Count++
          // also skips the next entry of the method array.
          if (CurrentMethod.Name.StartsWith("add"))
          {
            m_MemberInfo.Add("4:void:" + CurrentMethod.Name.Replace("add_", ""));
            Count++;
          }
          else if (CurrentMethod.Name.StartsWith("remove"))
          {
            m_MemberInfo.Add("4:void:" + CurrentMethod.Name.Replace("remove_", ""));
            Count++;
          }
          else if (ConstructorCount > 0 || (ConstructorCount == 0 && CurrentMethod.DeclaringType.FullName != "System.Object"))
          {
            if (!CurrentMethod.Name.StartsWith("get") && !CurrentMethod.Name.StartsWith("set")
              && !CurrentMethod.Name.StartsWith("op_"))
            {
              // Overloads share a line: the search looks for ":Name:" in every line gathered so
              // far for this type, property lines and the public section included.
              Position = MemberAlreadyPresent(":" + CurrentMethod.Name + ":");
              if (Position == -1)
              {
                CurrentLine += Line;
                if (SystemTypes(CurrentMethod.ReturnType.Name) != "void")
                {
                  CurrentLine += CurrentMethod.ReturnType.Namespace + "." + SystemTypes(CurrentMethod.ReturnType.Name)
                    + ":";
                }
                else
                {
                  CurrentLine += "void:";
                }
                CurrentLine += CurrentMethod.Name + ":";
              }
              else
              {
                // A matching line is reused, and the new signature is appended after a ':'
                // separator. For example, "1:System.string:ToString:string ToString()" gains
                // ":string ToString(IFormatProvider provider)".
                CurrentLine = m_MemberInfo[Position];
              }

              System.Reflection.ParameterInfo[] MyParameterInfo = CurrentMethod.GetParameters();

              if (Position != -1)
              {
                CurrentLine += ":" + SystemTypes(CurrentMethod.ReturnType.Name) + " " + CurrentMethod.Name + "(";
              }
              else
              {
                CurrentLine += SystemTypes(CurrentMethod.ReturnType.Name) + " " + CurrentMethod.Name + "(";
              }

              String TempLine = "";
              foreach (System.Reflection.ParameterInfo MyCurrentParameterInfo in MyParameterInfo)
              {
                TempLine += SystemTypes(MyCurrentParameterInfo.ParameterType.Name) + " " + MyCurrentParameterInfo.Name + ", ";
              }
              CurrentLine += TempLine.TrimEnd(new char[] {',', ' '}) + ")";
              
              if (Position == -1)
              {
                m_MemberInfo.Add(CurrentLine);
              }
              else
              {
                m_MemberInfo[Position] = CurrentLine;
              }
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Maps CLR short type names to C# keywords and keeps a trailing "[]"; for example "String[]"
    /// becomes "string[]". Names not listed are returned unchanged.
    /// </summary>
    private String SystemTypes(String TypeToCheck)
    {
      Boolean Array = false;

      if (TypeToCheck.EndsWith("[]"))
      {
        TypeToCheck = TypeToCheck.Replace("[]", "");
        Array = true;
      }

      if (TypeToCheck == "Void")
      {
        TypeToCheck = "void";
      }
      else if (TypeToCheck == "Object")
      {
        TypeToCheck = "object";
      }
      else if (TypeToCheck == "Boolean")
      {
        TypeToCheck = "bool";
      }
      else if (TypeToCheck == "Int32")
      {
        TypeToCheck = "int";
      }
      else if (TypeToCheck == "String")
      {
        TypeToCheck = "string";
      }
      else if (TypeToCheck == "Single")
      {
        TypeToCheck = "float";
      }
      else if (TypeToCheck == "Char")
      {
        TypeToCheck = "char";
      }
      else if (TypeToCheck == "Int64")
      {
        TypeToCheck = "long";
      }
      else if (TypeToCheck == "Double")
      {
        TypeToCheck = "double";
      }
      else if (TypeToCheck == "Byte")
      {
        TypeToCheck = "byte";
      }
      else if (TypeToCheck == "Int16")
      {
        TypeToCheck = "short";
      }
      else if (TypeToCheck == "UInt16")
      {
        TypeToCheck = "ushort";
      }
      else if (TypeToCheck == "UInt32")
      {
        TypeToCheck = "uint";
      }
      else if (TypeToCheck == "UInt64")
      {
        TypeToCheck = "ulong";
      }
      else if (TypeToCheck == "Decimal")
      {
        TypeToCheck = "decimal";
      }
      else if (TypeToCheck == "Virtual")
      {
        TypeToCheck = "virtual";
      }

      if (Array == true)
      {
        TypeToCheck += "[]";
      }
      
      return (TypeToCheck);
    } 
    
    private void WriteMemberInfoToDatabase(String Namespace, String Name)
    {
      FileIO MyGenericFileIO;

      // Creates the first-letter subfolder, so a type named string ends up at
      // Namespace\s\string.cci.
      System.IO.Directory.CreateDirectory(m_AutoCompleteDirectory + Namespace + "\\" + Name[0]);
      MyGenericFileIO = new FileIO(m_AutoCompleteDirectory + Namespace + "\\" + Name[0] + "\\" + Name + ".cci",
        Access.CreateASCIIWrite);

      // The whole buffer is written through FileIO and then closed, so every file holds exactly
      // one type's lines.
      MyGenericFileIO.WriteStringCollectionToTextFile(m_MemberInfo);
      MyGenericFileIO.CloseAll();
    }

    /// <summary>
    /// Returns the index of the first line containing the text as a substring, or -1 if none does;
    /// this is a linear scan of the whole buffer.
    /// </summary>
    private int MemberAlreadyPresent(String Member)
    {
      for (int Count = 0; Count < m_MemberInfo.Count; Count++)
      {
        if (m_MemberInfo[Count].IndexOf(Member) != -1)
        {
          return(Count);
        }
      }
      return (-1);
    }
  }
}
