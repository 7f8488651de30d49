/*
 * Builds plain-text .cci member lists for types and reads them back into the editor's completion
 * and overload lists. Assembly types are described by reflection; source files are scanned for
 * class declarations, and a class's parsed members are written together with its base type's list,
 * user base classes being written first. ExecuteTypeInfo and ExecuteOverloads take the text left
 * of the cursor, resolve its leading name to a type through several fallbacks and list that type's
 * file. Steps pass state through instance fields such as the namespace search list and line range,
 * and Initialize must supply the editor lines before either Execute method runs.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Reflection;
using TeldaLix.IO;
using TeldaLix.Structures;
using TeldaLix.Enumerations;
using TeldaLix.FormControls;

namespace TeldaLix.Managers
{
	/// <summary>
	/// All working state lives in instance fields that the methods below overwrite as they go, so a
	/// call's result can depend on what an earlier call left in them.
	/// </summary>
	internal class CodeCompletionManager
	{
		/// <summary>
		/// Editor lines of the current document. Initialize replaces this with the caller's
		/// collection, and the cursor-based helpers (FindClassStart, CalcMethodBlock,
		/// ClassDeclarationBetween, ExtractTypeFromMethodBody, the parameterless FindAllMembers and
		/// RetrieveNamespaces) index into it.
		/// </summary>
		private StringCollection m_SourceCodeLines = new StringCollection();

		private bool m_DisplayOverloads;
		private bool m_CaptureText;
		private bool m_DisplayTypeInfo;
		private bool m_ArrayTypeIndex;

		/// <summary>
		/// Start of the line range the parsers work on. Its meaning depends on who set it:
		/// PreProcessNamespaceClasses and FindClassStart store the line after a class declaration,
		/// CalcMethodBlock stores a member header line itself, and ExtractTypeFromMethodBody
		/// advances it by one.
		/// </summary>
		private int m_StartLine;
		/// <summary>
		/// End of that range. FindAllMembers treats it as exclusive and ExtractTypeFromMethodBody
		/// as inclusive; the Execute methods overwrite it with the line above the cursor before
		/// scanning a method body.
		/// </summary>
		private int m_EndLine;
		private int m_LinePosX;
		/// <summary>
		/// Index of the class declaration line FindClassStart found last, reused as a first guess
		/// on the next call; it starts at 0.
		/// </summary>
		private int m_LastClassStartLine;

		/// <summary>
		/// Class name and base class name from the last declaration parsed;
		/// PreProcessNamespaceClasses sets both, FindClassStart only the name.
		/// </summary>
		private string m_ClassName = "";
		private string m_BaseClassName = "";
		/// <summary>
		/// Root for namespaces whose name starts with "System"; RetrieveNamespace and
		/// RetrieveDatabaseEntry search it, and nothing in this class writes to it.
		/// </summary>
		private string m_AutoCompleteDirectory = "";
		/// <summary>
		/// Root for every other namespace and the only place this class writes .cci files, laid out
		/// as &lt;root&gt;\&lt;Namespace&gt;\&lt;first letter of type&gt;\&lt;Type&gt;.cci.
		/// </summary>
		private string m_AutoCompleteProjectDirectory = "";
		private string m_ProjectCodeCompletionDirectory = "";

		/// <summary>
		/// Pieces of the dotted path left of the cursor, set by FindNameFromMemberPath; element 0
		/// is the root name and the last element is the member being completed or called.
		/// </summary>
		private string[] m_MemberTokens;

		/// <summary>
		/// Namespaces searched, in order, when a type name is turned into a .cci path. Many methods
		/// clear and refill it (from using directives, an entry's saved list, or the namespace part
		/// of a qualified name), so a lookup sees whatever the last such call left.
		/// </summary>
		private StringCollection m_UsingCollection = new StringCollection();

		/// <summary>
		/// Members found by the last FindAllMembers call, cleared at the start of each;
		/// WriteAllMembers and AddCodeBlocksToTypeInfo read it.
		/// </summary>
		private ArrayList m_CodeBlocks = new ArrayList();
		/// <summary>
		/// One entry per class declaration found by the Prepare and Refresh methods;
		/// ProcessParentCodeCompletion searches only this list for base classes.
		/// </summary>
		private ArrayList m_CodeCompletionUserTypeInfoEntries = new ArrayList();
		/// <summary>
		/// Ancestor chain of one class, nearest base first, built by ProcessParentCodeCompletion.
		/// </summary>
		private ArrayList m_ParentList = new ArrayList();

		/// <summary>
		/// Lines of the .cci file being built by reflection: a constructor line first, then member
		/// lines of the form kind:type:name:signature, with "******" between the public and
		/// non-public members.
		/// </summary>
		private StringCollection m_MemberInfo = new StringCollection();

		#region Properties
		
		/// <summary>
		/// Set to true when an overload list was filled; nothing in this class sets it back to
		/// false.
		/// </summary>
		public bool			DisplayOverloads
		{
			get {return(m_DisplayOverloads);}
			set {m_DisplayOverloads = value;}
		}
		
		/// <summary>
		/// Set to true together with DisplayTypeInfo whenever ExecuteTypeInfo fills the list; never
		/// cleared here.
		/// </summary>
		public bool			CaptureText		
		{
			get {return(m_CaptureText);}
			set {m_CaptureText = value;}
		}

		public bool			DisplayTypeInfo
		{
			get {return(m_DisplayTypeInfo);}
			set {m_DisplayTypeInfo = value;}
		}

		public string		AutoCompleteDirectory
		{
			set {m_AutoCompleteDirectory = value;}
		}

		public string		ProjectAutoCompleteDirectory
		{
			get {return(m_AutoCompleteProjectDirectory);}
			set {m_AutoCompleteProjectDirectory = value;}
		}
		#endregion

		#region Build Code Completion Info
		/// <summary>
		/// Builds an enum's .cci content: a "NONE" constructor line, then one "1:void:Name" line
		/// per value. For an enum with values Red and Blue the lines are NONE, 1:void:Red,
		/// 1:void:Blue; there is no "******" line, so PopulateTypeInfo lists every value even when
		/// it stops at that marker.
		/// </summary>
		private void ProcessEnumNames(Type MyType)
		{
			//	Retrieve all names from the enumeration
			string[] EnumNames = Enum.GetNames(MyType);
			int t;

			//	Indicate that this type has no methods or properties
			m_MemberInfo.Add("NONE");

			for (t=0;t<EnumNames.Length;t++)
			{
				m_MemberInfo.Add("1:void:" + EnumNames[t]);
			}
		}

        /// <summary>
        /// Writes m_MemberInfo to &lt;project&gt;\&lt;Namespace&gt;\&lt;first
        /// letter&gt;\&lt;Name&gt;.cci, creating the folders first. A namespace such as Foo.Bar is
        /// one folder named with its dots, so type Widget lands in Foo.Bar\W\Widget.cci; an empty
        /// Name throws at Name[0].
        /// </summary>
        private void WriteMemberInfoToDatabase(string Namespace, string Name)
		{
            FileIO Output;

			//	Make sure the namespace directory exists w/ all char directories
			Directory.CreateDirectory(m_AutoCompleteProjectDirectory + "\\" + Namespace + "\\" + Name[0]);

            Output = new FileIO(m_AutoCompleteProjectDirectory + "\\" + Namespace + "\\" + Name[0] + "\\" + Name + ".cci", Access.CreateASCIIWrite);
            Output.WriteStringCollectionToTextFile(m_MemberInfo);
            Output.CloseAll();
        }

		/// <summary>
		/// Returns the index of the first m_MemberInfo line that contains Member anywhere in it, or
		/// -1. Callers wrap the name in colons, as in ":Add:", so a line for AddRange does not
		/// match Add.
		/// </summary>
		private int MemberAlreadyPresent(string Member)
		{
			int Index;

			for (Index=0;Index<m_MemberInfo.Count;Index++)
			{
				if (m_MemberInfo[Index].IndexOf(Member) != -1) return(Index);
			}
			return(-1);
		}

		/// <summary>
		/// Appends one line per property: prefix "0:" for public, "2:" for non-public, then the
		/// type field, the name and a display text. A public read-only int property Count gives
		/// 0:System.int:Count:int Count {get}. Any property that is not both readable and writable
		/// is labelled {get}.
		/// </summary>
		private void ProcessPropertiesOfType(Type MyType, bool Private)
		{
			PropertyInfo[] PropertyInfo;
			PropertyInfo MyPropertyInfo;
			string PropertyDescription, FullDescription;

			if (Private)
			{
				PropertyInfo = MyType.GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
				PropertyDescription	= "2:";
			}
			else
			{
				PropertyInfo = MyType.GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
				PropertyDescription	= "0:";
			}

			for (int i=0;i<PropertyInfo.Length;i++)
			{
				MyPropertyInfo	= PropertyInfo[i];

				FullDescription = PropertyDescription;

				if (SystemTypes(MyPropertyInfo.PropertyType.Name) != "void")
				{
					// The type field is the CLR namespace plus the C# name, e.g. System.int;
					// PopulateTypeInfo later splits it at the last '.' to choose the namespace
					// folder and the file name.
					FullDescription += MyPropertyInfo.PropertyType.Namespace + "." + SystemTypes(MyPropertyInfo.PropertyType.Name) + ":";
				}
				else
				{
					FullDescription += "void:";
				}

				FullDescription += MyPropertyInfo.Name + ":" + SystemTypes(MyPropertyInfo.PropertyType.Name) + " " + MyPropertyInfo.Name;

				if (MyPropertyInfo.CanRead && MyPropertyInfo.CanWrite)
				{
					FullDescription	+= " {get; set}";
				}
				else
				{
					FullDescription	+=" {get}";
				}
				m_MemberInfo.Add(FullDescription);
			}
		}

		/// <summary>
		/// Appends method lines: "1:" for public methods, "3:" for non-public ones, of which only
		/// protected (IsFamily) methods are kept. Overloads of one name share a single line, each
		/// further signature appended after a ':'.
		/// </summary>
		private void ProcessMethodsOfType(Type MyType, bool Private)
		{
			MethodInfo[] MethodInfo;
			string MethodDescription;
			int Constructors;

			if (Private)
			{
				MethodInfo = MyType.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
				MethodDescription = "3:";
			}
			else
			{
				MethodInfo = MyType.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
				MethodDescription = "1:";
			}

			// Used below: when the type has no public instance constructors, methods declared on
			// System.Object are left out.
			Constructors = MyType.GetConstructors(BindingFlags.Instance | BindingFlags.Public).Length;

			int MatchIndex = 0;

			for (int i=0;i<MethodInfo.Length;i++)
			{
				MethodInfo		MyMethodInfo = MethodInfo[i];
				string			TypeDescription = "";

				if ((Private && MyMethodInfo.IsFamily) || (!Private))
				{
					// Names starting with lowercase add or remove are taken as event accessors and
					// written as "4:void:<event>" with the add_ or remove_ prefix removed; the
					// extra i++ skips the array element that follows as well.
					if (MyMethodInfo.Name.StartsWith("add"))
					{
						m_MemberInfo.Add("4:void:" + MyMethodInfo.Name.Replace("add_",""));
						i++;
					}
					else if (MyMethodInfo.Name.StartsWith("remove"))
					{
						m_MemberInfo.Add("4:void:" + MyMethodInfo.Name.Replace("remove_",""));
						i++;
					}
					else
					{
						if (Constructors > 0 || (Constructors == 0 && MyMethodInfo.DeclaringType.FullName != "System.Object"))
						{
							// Property accessors (get_/set_), any other name starting with get or
							// set, and operator methods (op_) are not listed.
							if (!MyMethodInfo.Name.StartsWith("get") &&
								!MyMethodInfo.Name.StartsWith("set") &&
								!MyMethodInfo.Name.StartsWith("op_"))
							{
								// Looks for a line already written for this name; if one exists,
								// the new signature is appended to it instead of adding a line.
								// Add(int a) then Add(string s), both void, end as 1:void:Add:void
								// Add(int a):void Add(string s). The search covers every line so
								// far, public and non-public.
								MatchIndex  = MemberAlreadyPresent(":" + MyMethodInfo.Name + ":");

								if (MatchIndex == -1)
								{
									TypeDescription += MethodDescription;

									if (SystemTypes(MyMethodInfo.ReturnType.Name) != "void")
									{
										TypeDescription += MyMethodInfo.ReturnType.Namespace + "." + SystemTypes(MyMethodInfo.ReturnType.Name) + ":";
									}
									else
									{
										TypeDescription += "void:";
									}

									TypeDescription += MyMethodInfo.Name + ":";
								}
								else
								{
									TypeDescription = m_MemberInfo[MatchIndex];
								}

								ParameterInfo[] MyParameterInfoArray = MyMethodInfo.GetParameters();

								if (MatchIndex != -1)
								{
									TypeDescription += ":" + SystemTypes(MyMethodInfo.ReturnType.Name) + " " + MyMethodInfo.Name + "(";
								}
								else
								{
									TypeDescription += SystemTypes(MyMethodInfo.ReturnType.Name) + " " + MyMethodInfo.Name + "(";
								}

								string Params = "";

								foreach(ParameterInfo p in MyParameterInfoArray)
								{
									Params +=  SystemTypes(p.ParameterType.Name) + " " + p.Name + ", ";
								}
								// The trailing ", " after the last parameter is trimmed; a method
								// with no parameters ends in "()".
								TypeDescription += Params.TrimEnd(new char[] {',',' '}) + ")";

								if (MatchIndex == -1)
								{
									m_MemberInfo.Add(TypeDescription);
								}
								else
								{
									m_MemberInfo[MatchIndex] = TypeDescription;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps CLR type names to C# keyword names, keeping a trailing "[]": Int32[] becomes int[],
		/// Boolean becomes bool, and names not in the table come back unchanged. It also names the
		/// .cci files of reflected types, so type fields in member lines and file names use the
		/// same spelling.
		/// </summary>
		private string SystemTypes(string TypeToCheck)
		{
			bool Array = false;

			if (TypeToCheck.EndsWith("[]"))
			{
				TypeToCheck = TypeToCheck.Replace("[]","");
				Array = true;
			}

			if (TypeToCheck == "Void"){ TypeToCheck = "void";}
			else if (TypeToCheck == "Object"){ TypeToCheck = "object";}
			else if (TypeToCheck == "Boolean"){ TypeToCheck = "bool";}
			else if (TypeToCheck == "Int32"){ TypeToCheck = "int";}
			else if (TypeToCheck == "String"){ TypeToCheck = "string";}
			else if (TypeToCheck == "Single"){ TypeToCheck = "float";}
			else if (TypeToCheck == "Char"){ TypeToCheck = "char";}
			else if (TypeToCheck == "Int64"){ TypeToCheck = "long";}
			else if (TypeToCheck == "Double"){ TypeToCheck = "double";}
			else if (TypeToCheck == "Byte"){ TypeToCheck = "byte";}
			else if (TypeToCheck == "Int16"){ TypeToCheck = "short";}
			else if (TypeToCheck == "UInt16"){ TypeToCheck = "ushort";}
			else if (TypeToCheck == "UInt32"){ TypeToCheck = "uint";}
			else if (TypeToCheck == "UInt64"){ TypeToCheck = "long";}
			else if (TypeToCheck == "Decimal"){ TypeToCheck = "decimal";}
			else if (TypeToCheck == "Virtual"){ TypeToCheck = "virtual";}

			if (Array)
			{
				TypeToCheck += "[]";
			}

			return(TypeToCheck);
		}

		/// <summary>
		/// Builds the constructor line that heads a reflected type's file: each public instance
		/// constructor as .ctor(params), joined by ':'. Constructors () and (int capacity), in the
		/// order returned, give .ctor():.ctor(int capacity); a type with none gives NONE.
		/// </summary>
		private void ProcessConstructorsOfType(Type MyType)
		{

			ConstructorInfo[] ConstructorInfo = MyType.GetConstructors(BindingFlags.Instance | BindingFlags.Public);
			
			if (ConstructorInfo.Length != 0)
			{
				string ConstructorDescription = "";

				foreach (ConstructorInfo MyConstructorInfo in ConstructorInfo)
				{
					ConstructorDescription += MyConstructorInfo.Name + "(";

					ParameterInfo[] MyParameterInfoArray = MyConstructorInfo.GetParameters();

					string Params = "";
					foreach(ParameterInfo p in MyParameterInfoArray)
					{
						Params +=  SystemTypes(p.ParameterType.Name) + " " + p.Name + ", ";
					}
					ConstructorDescription += Params.TrimEnd(new char[] {',',' '}) + "):";
				}
				m_MemberInfo.Add(ConstructorDescription.TrimEnd(new char[]{':'}));
			}
			else
			{
				m_MemberInfo.Add("NONE");	//	Indicate that this type has no methods or properties
			}
		}
		#endregion

		#region Parse Code Completion Entries
		/// <summary>
		/// Replaces the search list with the given names, as split from an entry's '¬'-separated
		/// UsedNamespaces.
		/// </summary>
		private void RetrieveNamespaces(string[] Namespaces)
		{
			//	Clear out old namespace entries
			m_UsingCollection.Clear();

            //	Using directive for file
            m_UsingCollection.AddRange(Namespaces);
		}

		/// <summary>
		/// Writes the .cci file of each recorded class from the caller's in-memory lines, so every
		/// entry must come from that one file. A class without a base starts from a fresh NONE
		/// list, one with a base starts from the base's file, and if that file is not found the
		/// user-defined ancestors are written first and the lookup is retried. A failing entry is
		/// swallowed and the loop moves on.
		/// </summary>
		private void ProcessUserTypeEntries(string[] Lines)
		{
            string DatabasePath;
            FileIO DatabaseIO = null;
            StringCollection UserClassCollection;
            StringCollection BaseTypeInfo;

			foreach (CodeCompletionUserTypeInfo Entry in m_CodeCompletionUserTypeInfoEntries)
			{
                try
                {
                    if (Entry.BaseType == "")
                    {
                        UserClassCollection = new StringCollection();
                        UserClassCollection.Add("NONE");

                        FindAllMembers(Lines, Entry.StartLine, Entry.EndLine);
						WriteAllMembers(Entry, UserClassCollection, true, 1);
                    }
                    else
                    {
                        // TrimEnd drops the empty piece a trailing '¬' would give; an empty
                        // namespace would make the lookups search the whole project directory.
                        RetrieveNamespaces(Entry.UsedNamespaces.TrimEnd('¬').Split('¬'));

                        DatabasePath = RetrieveDatabaseEntry(Entry.BaseType);

                        //	If the base class is found use it's database file
                        if (DatabasePath != "")
                        {
                            // The base file's lines become the starting list and members are
                            // inserted after its first line, so the written file keeps the base's
                            // constructor line.
                            DatabaseIO = new FileIO(DatabasePath, Access.OpenTextRead);
                            BaseTypeInfo = new StringCollection();
                            BaseTypeInfo.AddRange(DatabaseIO.ReadTextFileToArray());

							FindAllMembers(Lines, Entry.StartLine, Entry.EndLine);
							WriteAllMembers(Entry, BaseTypeInfo, false, 1);
                        }
                        else
                        {
                            //	Search for a parent class
                            ProcessParentCodeCompletion(Entry);

                            // ProcessParentCodeCompletion writes only the ancestors, not this
                            // entry, so the base type is looked up again now that its file may
                            // exist.
                            DatabasePath = RetrieveDatabaseEntry(Entry.BaseType);

                            //	If the parent class is found use it's database file
                            if (DatabasePath != "")
                            {
                                DatabaseIO = new FileIO(DatabasePath, Access.OpenTextRead);
                                BaseTypeInfo = new StringCollection();
                                BaseTypeInfo.AddRange(DatabaseIO.ReadTextFileToArray());

								FindAllMembers(Lines, Entry.StartLine, Entry.EndLine);
								WriteAllMembers(Entry, BaseTypeInfo, false, 1);
                            }
                        }
                    }
                }
                catch
                {}
                finally
                {
                    if (DatabaseIO != null)
                    {
                        DatabaseIO.CloseAll();
                    }
                }
            }
		}

        /// <summary>
        /// Same steps as the overload above, but each entry's source file is read from disk by its
        /// FileName, so the entry list may mix classes from many files.
        /// </summary>
        private void ProcessUserTypeEntries()
        {
            string DatabasePath;
            FileIO SourceIO = null;
            FileIO DatabaseIO = null;
            StringCollection UserClassCollection;
            StringCollection BaseTypeInfo;
            string[] Lines;

            foreach (CodeCompletionUserTypeInfo Entry in m_CodeCompletionUserTypeInfoEntries)
            {
                try
                {
                    SourceIO = new FileIO(Entry.FileName, Access.OpenTextRead);
                    Lines = SourceIO.ReadTextFileToArray();

                    if (Entry.BaseType == "")
                    {
                        UserClassCollection = new StringCollection();
                        UserClassCollection.Add("NONE");

                        FindAllMembers(Lines, Entry.StartLine, Entry.EndLine);
						WriteAllMembers(Entry, UserClassCollection, true, 1);
                    }
                    else
                    {
                        RetrieveNamespaces(Entry.UsedNamespaces.TrimEnd('¬').Split('¬'));

                        DatabasePath = RetrieveDatabaseEntry(Entry.BaseType);

                        //	If the base class is found use it's database file
                        if (DatabasePath != "")
                        {
                            DatabaseIO = new FileIO(DatabasePath, Access.OpenTextRead);
                            BaseTypeInfo = new StringCollection();
                            BaseTypeInfo.AddRange(DatabaseIO.ReadTextFileToArray());

							FindAllMembers(Lines, Entry.StartLine, Entry.EndLine);
							WriteAllMembers(Entry, BaseTypeInfo, false, 1);
                        }
                        else
                        {
                            //	Search for a parent class
                            ProcessParentCodeCompletion(Entry);

                            DatabasePath = RetrieveDatabaseEntry(Entry.BaseType);

                            //	If the parent class is found use it's database file
                            if (DatabasePath != "")
                            {
                                DatabaseIO = new FileIO(DatabasePath, Access.OpenTextRead);
                                BaseTypeInfo = new StringCollection();
                                BaseTypeInfo.AddRange(DatabaseIO.ReadTextFileToArray());

								FindAllMembers(Lines, Entry.StartLine, Entry.EndLine);
								WriteAllMembers(Entry, BaseTypeInfo, false, 1);
                            }
                        }
                    }
                }
                catch
                { }
                finally
                {
                    if (SourceIO != null)
                    {
                        SourceIO.CloseAll();
                    }

                    if (DatabaseIO != null)
                    {
                        DatabaseIO.CloseAll();
                    }
                }
            }
        }

		/// <summary>
		/// Writes .cci files for the user-defined ancestors of MainEntry, oldest first, so each
		/// class is merged with a base file that already exists; MainEntry itself is not written
		/// here.
		/// </summary>
		private void ProcessParentCodeCompletion(CodeCompletionUserTypeInfo MainEntry)
		{
			FileIO		Input = null;
			FileIO		BaseTypeInfo = null;
			bool Processed = false;

			m_ParentList.Clear();

			try
			{
				// Walks up the chain: entries whose Type equals the current base type are added,
				// and the walk moves to the first of them that has a base of its own. For C : B, B
				// : A and A with no base, starting at C the list becomes B, A. The walk stops when
				// no entry matches or the match has no base.
				do
				{
					Processed = true;

					foreach (CodeCompletionUserTypeInfo Entry in m_CodeCompletionUserTypeInfoEntries)
					{
						if (Entry.Type == MainEntry.BaseType)
						{
							m_ParentList.Add(Entry);
							
							if (Entry.BaseType != "")
							{
								MainEntry = Entry;
								Processed = false;
								break;
							}
						}
					}
				} while (!Processed);

				{
					//	Set up to handle user-defined base type
					int t;
					CodeCompletionUserTypeInfo Entry;
					string[] Lines;

					// Processed from the far end so A is written before B. The last ancestor is
					// either a class with no base, written from a fresh NONE list, or one whose
					// base is not a recorded class, merged with that base's existing file.
					for (t=m_ParentList.Count-1;t>=0;t--)
					{
						Entry = (CodeCompletionUserTypeInfo)m_ParentList[t];

						Input = new FileIO(Entry.FileName, Access.OpenTextRead);

						if (Entry.BaseType == "")
						{
							Lines = Input.ReadTextFileToArray();

							FindAllMembers(Lines, Entry.StartLine, Entry.EndLine);
							// The root of the chain starts from a "NONE" constructor line and
							// inserts at offset 1, like files written by the other paths.
							StringCollection RootCollection = new StringCollection();
							RootCollection.Add("NONE");
							WriteAllMembers(Entry, RootCollection, true, 1);
						}
						else
						{
							// Each ancestor is looked up with its own saved namespaces, not those
							// of the class that started the walk.
							RetrieveNamespaces(Entry.UsedNamespaces.TrimEnd('¬').Split('¬'));

							string BasePath = RetrieveDatabaseEntry(Entry.BaseType);
							BaseTypeInfo = new FileIO(BasePath, Access.OpenTextRead);
							StringCollection BaseCollection = new StringCollection();
							BaseCollection.AddRange(BaseTypeInfo.ReadTextFileToArray());

							Lines = Input.ReadTextFileToArray();

							FindAllMembers(Lines, Entry.StartLine, Entry.EndLine);
							WriteAllMembers(Entry, BaseCollection, false, 1);
						}

						if (BaseTypeInfo != null) BaseTypeInfo.CloseAll();
						if (Input != null) Input.CloseAll();
					}
				}
			}
			catch {}
			finally
			{
				if (BaseTypeInfo != null) BaseTypeInfo.CloseAll();
				if (Input != null) Input.CloseAll();
			}
		}
        
        /// <summary>
        /// Writes Members plus the parsed m_CodeBlocks to the entry's .cci file, replacing it.
        /// Protected members are appended at the end and all others inserted at InsertionOffset (1,
        /// right after the constructor line); because each insert goes to the same index, those
        /// members end up in reverse source order.
        /// </summary>
        private void WriteAllMembers(CodeCompletionUserTypeInfo Entry, StringCollection Members, bool EmptyCollection, int InsertionOffset)
		{
			string	TypeString;
			string	ReferenceNamespace;
			FileIO	Output = null;

			try
			{
				Output = new FileIO(Entry.CodeCompletionEntry, Access.CreateASCIIWrite);

				// A fresh list gets the "******" separator, so public members land before it and
				// protected ones after: starting from NONE the file reads NONE, public members,
				// ******, protected members.
				if (EmptyCollection)
				{
					Members.Add("******");
				}

				foreach (CodeBlock Block in m_CodeBlocks)
				{
					TypeString = "";
					
					// Kind prefix as in the reflected files: 0 for properties, 3 for protected
					// methods, 1 for anything else.
					if (Block.CodeBlockType == CodeBlockType.Property)
					{
						TypeString += "0:";
					}
					else if (Block.Access == "protected")
					{
						TypeString += "3:";
					}
					else
					{
						TypeString += "1:";
					}

					// Void members need no type lookup; the type field is just void.
					if (Block.ReturnType == "void")
					{
						TypeString += Block.ReturnType + ":" + Block.Name + ":" + Block.ToString();

						// Exact duplicates are skipped, so a line already present in the base's
						// list with the same text is not added twice.
						if (!Members.Contains(TypeString))
						{
							if (Block.Access == "protected")
							{
								Members.Add(TypeString);
							}
							else
							{
								Members.Insert(InsertionOffset, TypeString);
							}
						}
					}
					else
					{
						// The search list is reset to the entry's own namespaces before each
						// lookup, whatever an earlier call left there.
						m_UsingCollection.Clear();
						m_UsingCollection.AddRange(Entry.UsedNamespaces.TrimEnd('¬').Split('¬'));

						// Finds which used namespace has a .cci for the return type: a block
						// returning int, with System in the list and int.cci under the shared
						// System folder, gets the type field System.int.
						ReferenceNamespace = RetrieveNamespace(Block.ReturnType);

						if (ReferenceNamespace != "")
						{
							TypeString += ReferenceNamespace + "." + Block.ReturnType + ":" + Block.Name + ":" + Block.ToString();

							if (!Members.Contains(TypeString))
							{
								if (Block.Access == "protected")
								{
									Members.Add(TypeString);
								}
								else
								{
									Members.Insert(InsertionOffset, TypeString);
								}
							}
						}
						else
						{
							// If no used namespace has the type, the type field falls back to the
							// namespace of the first recorded entry whose Type equals this entry's
							// Type.
							foreach (CodeCompletionUserTypeInfo Info in m_CodeCompletionUserTypeInfoEntries)
							{
								if (Info.Type == Entry.Type)
								{
									TypeString += Info.Namespace + "." + Block.ReturnType + ":" + Block.Name + ":" + Block.ToString();

									if (Members.Contains(TypeString))
									{
										break;
									}

									if (Block.Access == "protected")
									{
										Members.Add(TypeString);
										break;
									}

									Members.Insert(InsertionOffset, TypeString);
									break;
								}
							}
						}
					}
				}

				if (Members.Count > 0)
				{
					Output.WriteStringCollectionToTextFile(Members);
				}
            }
            catch
            { }
			finally
			{
				if (Output != null) Output.CloseAll();
			}
		}
		#endregion

		#region Parse Source File Code
		////////////////////////////
		// This Section of Code   //
		// completes CCI Entries  //
		// for Class Objects in a //
		// Source Code Listing    //
		////////////////////////////
		private bool PreProcessNamespaceClasses(string Namespace, string[] Lines, ref int LineNumber)
		{
			string	Line;
			int		ClassIndex;
			int		TypeIndex;
			bool	FoundClass = false;

            do
            {
                Line = Lines[LineNumber];

                // A declaration line is longer than 6 characters, contains "class", has no ';' or
                // '(', and after trimming starts with public, private, protected, internal or
                // class; the other class scanners below use the same test.
                if (Line.Length > 6 && Line.IndexOf("class") != -1 && Line.IndexOf(";") == -1 && Line.IndexOf("(") == -1)
                {
                    Line = Line.TrimStart(new char[] { ' ', '\t' });

                    if (Line.StartsWith("public") || Line.StartsWith("private") || Line.StartsWith("class") || Line.StartsWith("protected") || Line.StartsWith("internal"))
                    {
                        //	Get Class Name
                        try
                        {
                            // The name runs from just after "class " to the next space: "public
                            // class Foo : Bar" gives Foo. With no later space the Substring length
                            // is negative and throws, and the catch takes the rest of the line, so
                            // "public class Foo" also gives Foo.
                            ClassIndex = Line.IndexOf("class") + 6;
                            m_ClassName = Line.Substring(ClassIndex, Line.IndexOf(" ", ClassIndex) - ClassIndex);
                            m_ProjectCodeCompletionDirectory = m_AutoCompleteProjectDirectory + "\\" + Namespace + "\\" + m_ClassName[0];

                            Directory.CreateDirectory(m_ProjectCodeCompletionDirectory);
                        }
                        catch
                        {
                            try
                            {
                                TypeIndex = Line.IndexOf("class") + 6;
                                m_ClassName = Line.Substring(TypeIndex, Line.Length - TypeIndex);
                                m_ProjectCodeCompletionDirectory = m_AutoCompleteProjectDirectory + "\\" + Namespace + "\\" + m_ClassName[0];

                                Directory.CreateDirectory(m_ProjectCodeCompletionDirectory);
                            }
                            catch
                            { }
                        }

                        // ExtractBaseType also replaces m_UsingCollection when the base name is
                        // qualified.
                        m_BaseClassName = ExtractBaseType(Line);

                        LineNumber++;

                        // The range starts on the line after the declaration.
                        m_StartLine = LineNumber;

                        FoundClass = true;

                        do
                        {
                            Line = Lines[LineNumber];

                            if (Line.Length > 6 && Line.IndexOf("class") != -1 && Line.IndexOf(";") == -1 && Line.IndexOf("(") == -1)
                            {
                                Line = Line.TrimStart(new char[] { ' ', '\t' });

                                if (Line.StartsWith("public") || Line.StartsWith("private") || Line.StartsWith("class") || Line.StartsWith("protected") || Line.StartsWith("internal"))
                                {
                                    // The range ends on the line before the next declaration, and
                                    // LineNumber stays there so the next call finds that
                                    // declaration first.
                                    LineNumber--;
                                    m_EndLine = LineNumber;

                                    break;
                                }
                            }
                            LineNumber++;
                        } while (LineNumber < Lines.Length - 1);

                        // No later declaration was found: the range runs to the last line.
                        if (LineNumber == (Lines.Length - 1))
                        {
                            m_EndLine = (Lines.Length - 1);
                        }

                        break;
                    }
                }
                LineNumber++;
            }
            while (LineNumber < (Lines.Length - 1));

			return(FoundClass);
		}

		/// <summary>
		/// Finds the class around LineNumber and sets m_ClassName and m_StartLine (the line after
		/// its declaration). With ClassEnd true, m_EndLine becomes the next class declaration at or
		/// below the cursor; otherwise it becomes the first member header after the declaration, so
		/// the range covers the lines before the first method or property, where fields ending in
		/// ';' sit.
		/// </summary>
		private void FindClassStart(int LineNumber, bool ClassEnd)
		{
			string Line ="";
			int	OldLineNumber = LineNumber;
			int LineCount = m_SourceCodeLines.Count;
			int ClassIndex;
			int TypeIndex;

			/////////////////////////
			// This is the first   //
			// try at finding the  //
			// Class Name based on //
			// the most recent     //
			// class declaration in//
			// the code            //
			/////////////////////////

			Line = m_SourceCodeLines[m_LastClassStartLine];
			bool FoundClass = false;

			// The cached declaration is only tried when it lies above the cursor with no other
			// class declaration in between.
			if (m_LastClassStartLine > LineNumber || ClassDeclarationBetween(m_LastClassStartLine + 1, LineNumber))
			{
				Line = "";
			}

			if (Line.Length > 6 && Line.IndexOf(";") == -1 && Line.IndexOf("class") != -1 && Line.IndexOf("(") == -1)
			{
				Line = Line.TrimStart(new char[]{' ','\t'});

				if (Line.StartsWith("public") || Line.StartsWith("private") || Line.StartsWith("class") || Line.StartsWith("protected") || Line.StartsWith("internal"))
				{
					//	Get Class Name
					try
					{
						ClassIndex = Line.IndexOf("class") + 6;
						m_ClassName = "";
						m_ClassName = Line.Substring(ClassIndex, Line.IndexOf(" ", ClassIndex) - ClassIndex);
					}
					catch
					{
						try
						{
							TypeIndex = Line.IndexOf("class") + 6;
							m_ClassName = "";
							m_ClassName = Line.Substring(TypeIndex, Line.Length - TypeIndex);
						}
						catch
						{}
					}

					// On a cache hit, the upward search is skipped completely.
					LineNumber = m_LastClassStartLine;
					m_StartLine = m_LastClassStartLine + 1;

					FoundClass = true;
				}
			}

			///////////////////////
			// This is the second//
			// try at finding the//
			// Class Name based  //
			// upon a search     //
			// procedure         //
			///////////////////////
			if (!FoundClass)
			{
				do
				{
					// Upward search from the cursor line itself; the declaration found is cached
					// in m_LastClassStartLine for the next call.
					Line = m_SourceCodeLines[LineNumber];

					if (Line.Length > 6 && Line.IndexOf(";") == -1 && Line.IndexOf("class") != -1 && Line.IndexOf("(") == -1)
					{
						Line = Line.TrimStart(new char[]{' ','\t'});

						if (Line.StartsWith("public") || Line.StartsWith("private") || Line.StartsWith("class") || Line.StartsWith("protected") || Line.StartsWith("internal"))
						{
							//	Get Class Name
							try
							{
								ClassIndex = Line.IndexOf("class") + 6;
								m_ClassName = "";
								m_ClassName = Line.Substring(ClassIndex, Line.IndexOf(" ", ClassIndex) - ClassIndex);
							}
							catch
							{
								try
								{
									TypeIndex = Line.IndexOf("class") + 6;
									m_ClassName = "";
									m_ClassName = Line.Substring(TypeIndex, Line.Length - TypeIndex);
								}
								catch
								{}
							}

							m_StartLine = LineNumber + 1;
							m_LastClassStartLine = LineNumber;

							break;
						}
					}
					LineNumber--;
				}while (LineNumber >= 0);
			}

			// No declaration found above and no earlier start: m_StartLine is set to the line
			// count.
			if (m_StartLine == 0)
			{
				m_StartLine = m_SourceCodeLines.Count;
			}

			// Moves to the line after the declaration, where the search for the first member
			// header begins.
			LineNumber++;

			int HighLineEnd = m_SourceCodeLines.Count;

			if (ClassEnd)
			{
				LineNumber = OldLineNumber;

				for (;LineNumber<HighLineEnd;LineNumber++)
				{
					Line = m_SourceCodeLines[LineNumber];

					if (Line.Length > 6 && Line.IndexOf(";") == -1 && Line.IndexOf("class") != -1 && Line.IndexOf("(") == -1)
					{
						Line = Line.TrimStart(new char[]{' ','\t'});

						if (Line.StartsWith("public") || Line.StartsWith("private") || Line.StartsWith("class") || Line.StartsWith("protected") || Line.StartsWith("internal"))
						{
							// The next declaration's own line is the end; FindAllMembers stops
							// before it.
							m_EndLine = LineNumber;

							return;
						}
					}
				}
			}
			else
			{
				while (LineNumber < HighLineEnd)
				{
					if (PossibleMember(m_SourceCodeLines[LineNumber]))
					{
						m_EndLine = LineNumber;

						return;
					}
					LineNumber++;

				}
			}

			// Neither end marker was found before the last line: the end is set to the line count.
			if (LineNumber == LineCount)
			{
				m_EndLine = m_SourceCodeLines.Count;
			}
		}

		/// <summary>
		/// True if any line from FirstLine to LastLine, both included and clamped to the line
		/// count, passes the class declaration test; an empty range (FirstLine greater than
		/// LastLine) gives false.
		/// </summary>
		private bool ClassDeclarationBetween(int FirstLine, int LastLine)
		{
			for (int Cnt = FirstLine; Cnt <= LastLine && Cnt < m_SourceCodeLines.Count; Cnt++)
			{
				string Line = m_SourceCodeLines[Cnt];

				if (Line.Length > 6 && Line.IndexOf(";") == -1 && Line.IndexOf("class") != -1 && Line.IndexOf("(") == -1)
				{
					Line = Line.TrimStart(new char[]{' ','\t'});

					if (Line.StartsWith("public") || Line.StartsWith("private") || Line.StartsWith("class") || Line.StartsWith("protected") || Line.StartsWith("internal"))
					{
						return(true);
					}
				}
			}
			return(false);
		}

		/// <summary>
		/// Finds the type of a field: FindClassStart limits the range to the class's lines before
		/// its first member header, then that range is searched for a declaration of Name.
		/// </summary>
		private string ExtractTypeFromClass(int LineNumber, string Name)
		{
			FindClassStart(LineNumber, false);

			return(ExtractTypeFromMethodBody(Name));
		}

		/// <summary>
		/// Returns the base type from a declaration line, or "" when the line has no ':'. The base
		/// is the third word after "class", so spaces must surround the colon: "public class Foo :
		/// Bar" gives Bar, while "class Foo: Bar" has no such word and gives "". A qualified base
		/// such as Geometry.Shapes.Circle returns Circle and replaces the search list with
		/// Geometry.Shapes.
		/// </summary>
		private string ExtractBaseType(string Line)
		{
			string[]	BaseParts;
			string		BaseTypeName;
			int			PeriodIndex;
			string		ClassName;

			Line = Line.TrimStart(new char[]{' ','\t'});

			BaseParts = Line.Split(' ');
			BaseTypeName = "";

			for	(int Index=0;Index<BaseParts.Length;Index++)
			{
				if (BaseParts[Index] == "class")
				{
					if(Line.IndexOf(":") == -1)
					{
						break;
					}

					try
					{
						BaseTypeName = BaseParts[Index+3];
					}
					catch
					{ }

					break;
				}
			}

			if (BaseTypeName.IndexOf(".") != -1)
			{
				PeriodIndex = BaseTypeName.LastIndexOf(".");
				m_UsingCollection.Clear();

				try
				{
					m_UsingCollection.Add(BaseTypeName.Substring(0,PeriodIndex));
					ClassName = BaseTypeName.Substring(PeriodIndex + 1, BaseTypeName.Length - PeriodIndex - 1).TrimEnd(new char[]{' ','\t'});
				}
				catch
				{
					ClassName = "";
				}
			}
			else
			{
				return(BaseTypeName.TrimEnd(new char[]{' ','\t'}));
			}

			return(ClassName);
		}

		/// <summary>
		/// Collects the public, protected and internal members of Lines from StartLine up to, but
		/// not including, EndLine into m_CodeBlocks. Lines with both parentheses and no ';' or ':'
		/// are read as methods; other lines without ';' are read as properties. Lines that do not
		/// parse are skipped by the catch.
		/// </summary>
		private void FindAllMembers(string[] Lines, int StartLine, int EndLine)
		{
			string		Line = "";
			string		ReturnType = "";
			string		Name = "";
			string [] 	Parts;
			string		Access = "";

			m_CodeBlocks.Clear();
			
			for (int t=StartLine;t<EndLine;t++)
			{
				Line = Lines[t];

				if (Line.Length > 7 && !Line.StartsWith("//"))
				{
					Line = Line.TrimStart(new char[] {'\t',' '});

					try
					{
						if (Line.IndexOf("(") != -1 && Line.IndexOf(")") != -1 && Line.IndexOf(";") == -1 && Line.IndexOf(":") == -1)
						{		
							// Words before '(' are: optional new, the access keyword, at most one
							// of static/override/virtual/abstract, the return type and the name.
							// "public override string ToString()" gives return type string, name
							// ToString and text "()". A constructor such as "public Foo(int a)"
							// has too few words, throws and is skipped.
							Parts = Line.Substring(0, Line.IndexOf("(")).Split(new char[] {' '});
			
							bool NewType = false;

							// A leading new shifts every following word by one position.
							if (!NewType && Parts[0] == "new")
							{
								NewType = true;
							}

							if (NewType)
							{
								if (Parts[1] == "public" || Parts[1] == "protected" || Parts[1] == "internal")
								{
									Access =  Parts[1];

									if (Parts[2] != "static" && Parts[2] != "override" && Parts[2] != "virtual" && Parts[2] != "abstract")
									{
										ReturnType = Parts[2];
										Name = Parts[3];
									}
									else
									{
										ReturnType = Parts[3];
										Name = Parts[4];
									}

									// The parameter text runs from '(' to the first ')', both
									// included.
									m_CodeBlocks.Add(new CodeBlock(Name, Line.Substring(Line.IndexOf("("), Line.IndexOf(")") - Line.IndexOf("(") + 1), ReturnType, CodeBlockType.Method, NewType, "", Access));
								}
							}
							else
							{
								if (Parts[0] == "public" || Parts[0] == "protected" || Parts[0] == "internal")
								{
									Access =  Parts[0];

									if (Parts[1] != "static" && Parts[1] != "override" && Parts[1] != "virtual" && Parts[1] != "abstract")
									{
										ReturnType = Parts[1];
										Name = Parts[2];
									}
									else
									{
										ReturnType = Parts[2];
										Name = Parts[3];
									}

									m_CodeBlocks.Add(new CodeBlock(Name, Line.Substring(Line.IndexOf("("), Line.IndexOf(")") - Line.IndexOf("(") + 1), ReturnType, CodeBlockType.Method, NewType, "", Access));
								}
							}
						}
						else if (Line.IndexOf(";") == -1)
						{
							//	Could Be Public Variable
							Parts = Line.Split(new char[] {' '});
						
							bool NewType = false;

							if (!NewType && Parts[0] == "new")
							{
								NewType = true;
							}

							if (NewType)
							{
								if (Parts[1] == "public" || Parts[1] == "protected" || Parts[1] == "internal")
								{
									if (Parts[2] != "static" && Parts[2] != "override" && Parts[2] != "virtual" && Parts[2] != "abstract")
									{
										ReturnType = Parts[2];
										Name = Parts[3];
									}
									else
									{
										ReturnType = Parts[3];
										Name = Parts[4];
									}

									// Properties and fields get the fixed text {get;set}; and are
									// stored with public access, whatever their keyword.
									m_CodeBlocks.Add(new CodeBlock(Name,"{get;set};", ReturnType, CodeBlockType.Property, NewType, "", "public"));
								}
							}
							else
							{
								// "public int Count" gives type int and name Count; "public static
								// int Total" skips static the same way as for methods.
								if (Parts[0] == "public" || Parts[0] == "protected" || Parts[0] == "internal")
								{
									if (Parts[1] != "static" && Parts[1] != "override" && Parts[1] != "virtual" && Parts[1] != "abstract")
									{
										ReturnType = Parts[1];
										Name = Parts[2];
									}
									else
									{
										ReturnType = Parts[2];
										Name = Parts[3];
									}

									m_CodeBlocks.Add(new CodeBlock(Name,"{get;set};", ReturnType, CodeBlockType.Property, NewType, "", "public"));
								}
							}
						}
					}
					catch
					{ }
				}
			}
		}

		/// <summary>
		/// Same parsing over the editor lines from m_StartLine up to m_EndLine, except that private
		/// members are kept too; both Execute methods use it for this, where the class's own
		/// private members are visible.
		/// </summary>
		private void FindAllMembers()
		{
			string		Line = "";
			string		ReturnType = "";
			string		Name = "";
			string [] 	Parts;
			string		Access = "";

			m_CodeBlocks.Clear();
			
			for (int t=m_StartLine;t<m_EndLine;t++)
			{
				Line = m_SourceCodeLines[t];

				if (Line.Length > 7 && !Line.StartsWith("//"))
				{
					Line = Line.TrimStart(new char[] {'\t',' '});

					try
					{
						if (Line.IndexOf("(") != -1 && Line.IndexOf(")") != -1 && Line.IndexOf(";") == -1 && Line.IndexOf(":") == -1)
						{		
							Parts = Line.Substring(0, Line.IndexOf("(")).Split(new char[] {' '});
			
							bool NewType = false;

							if (!NewType && Parts[0] == "new")
							{
								NewType = true;
							}

							if (NewType)
							{
								if (Parts[1] == "private" || Parts[1] == "public" || Parts[1] == "protected" || Parts[1] == "internal")
								{
									Access =  Parts[1];

									if (Parts[2] != "static" && Parts[2] != "override" && Parts[2] != "virtual" && Parts[2] != "abstract")
									{
										ReturnType = Parts[2];
										Name = Parts[3];
									}
									else
									{
										ReturnType = Parts[3];
										Name = Parts[4];
									}

									m_CodeBlocks.Add(new CodeBlock(Name, Line.Substring(Line.IndexOf("("), Line.IndexOf(")") - Line.IndexOf("(") + 1), ReturnType, CodeBlockType.Method, NewType, "", Access));
								}
							}
							else
							{
								if (Parts[0] == "private" || Parts[0] == "public" || Parts[0] == "protected" || Parts[0] == "internal")
								{
									Access =  Parts[0];

									if (Parts[1] != "static" && Parts[1] != "override" && Parts[1] != "virtual" && Parts[1] != "abstract")
									{
										ReturnType = Parts[1];
										Name = Parts[2];
									}
									else
									{
										ReturnType = Parts[2];
										Name = Parts[3];
									}

									m_CodeBlocks.Add(new CodeBlock(Name, Line.Substring(Line.IndexOf("("), Line.IndexOf(")") - Line.IndexOf("(") + 1), ReturnType, CodeBlockType.Method, NewType, "", Access));
								}
							}
						}
						else if (Line.IndexOf(";") == -1)
						{
							//	Could Be Public Variable
							Parts = Line.Split(new char[] {' '});
						
							bool NewType = false;

							if (!NewType && Parts[0] == "new")
							{
								NewType = true;
							}

							if (NewType)
							{
								if (Parts[1] == "private" || Parts[1] == "public" || Parts[1] == "protected" || Parts[1] == "internal")
								{
									if (Parts[2] != "static" && Parts[2] != "override" && Parts[2] != "virtual" && Parts[2] != "abstract")
									{
										ReturnType = Parts[2];
										Name = Parts[3];
									}
									else
									{
										ReturnType = Parts[3];
										Name = Parts[4];
									}

									m_CodeBlocks.Add(new CodeBlock(Name,"{get;set};", ReturnType, CodeBlockType.Property, NewType, "", "public"));
								}
							}
							else
							{
								if (Parts[0] == "private" || Parts[0] == "public" || Parts[0] == "protected" || Parts[0] == "internal")
								{
									if (Parts[1] != "static" && Parts[1] != "override" && Parts[1] != "virtual" && Parts[1] != "abstract")
									{
										ReturnType = Parts[1];
										Name = Parts[2];
									}
									else
									{
										ReturnType = Parts[2];
										Name = Parts[3];
									}

									m_CodeBlocks.Add(new CodeBlock(Name,"{get;set};", ReturnType, CodeBlockType.Property, NewType, "", "public"));
								}
							}
						}
					}
					catch
					{ }
				}
			}
		}

		/// <summary>
		/// True for a line longer than 7 characters with no ';' whose trimmed text starts with an
		/// access keyword, i.e. a method, property or class header rather than a field or
		/// statement: "public void Run()" passes, "private int m_X;" does not.
		/// </summary>
		private bool PossibleMember(string Line)
		{
			if (Line.Length > 7 && Line.IndexOf(";") == -1)
			{
				Line = Line.TrimStart(new char[] {' ','\t'});

				if (Line.StartsWith("public") || Line.StartsWith("private") || Line.StartsWith("protected") || Line.StartsWith("internal"))
				{
					return(true);
				}
			}

			return(false);
		}
		#endregion

		#region Parse Source File Methods
		////////////////////////////
		// This Section of Code   //
		// completes CCI Entries  //
		// for Methods and objects//
		// declared w/in methods  //
		////////////////////////////
		private bool TypeTest(string Line, int Index)
		{
			int Spaces = 0;

			try
			{
				if ((Line.Substring(0, Index - 1)).TrimStart(new char[]{' ','\t'}).Length == 0)
				{
					return(false);
				}
			}
			catch
			{
				return(false);
			}

			if (Index != -1)
			{
				for (int x=Index;x> 0;x--)
				{
					if (Line[x] == '=')
					{
						return(false);
					}
					else if (Line[x] == ' ')
					{
						if (++Spaces > 1) return(true);
					}
					else if (Line[x] == ',')
					{
						return(true);
					}
				}
				return(true);
			}
			return(false);
		}
		
		/// <summary>
		/// Fills m_UsingCollection from the first line of the file that contains
		/// "using", up to the first line with '{'. Each name is the text after "using " without its
		/// last character. For example, "using System.IO;" gives "System.IO". A line that ends
		/// without ';' loses its last real character instead.
		/// </summary>
		private void RetrieveNamespaces(string[] Lines, int LineNumber)
		{
			string Line;
			int Index;
            
			int UsingLine = 0;

            //	Clear out old namespace entries
            m_UsingCollection.Clear();

			// If no line contains "using", UsingLine stays 0 and collecting starts from the top,
			// still stopping at the first '{'.
			for (int t=0;t<Lines.Length;t++)
			{
				Line = Lines[t];

				if (Line.IndexOf("using") != -1)
				{
					UsingLine = t;
					break;
				}
			}

			for (int t=UsingLine;t<Lines.Length;t++)
			{
				Line = Lines[t];

				if (Line.IndexOf("{") != -1) break;

				Index = Line.IndexOf("using");

				if (Index != -1)
				{
					Index += "using ".Length;

                    m_UsingCollection.Add(Line.Substring(Index, Line.Length - 1 - Index));
				}
			}
		}

        /// <summary>
        /// Like the overload above but over the editor lines, and the name from the file's first
        /// namespace declaration is added last, so types of the current namespace are found too:
        /// "namespace MyApp.Ui" adds MyApp.Ui.
        /// </summary>
        private void RetrieveNamespaces()
        {
            string Line;
            string[] Parts;
            int Index;
            int UsingLine = 0;
            string Namespace = "";

            m_UsingCollection.Clear();

            for (int Cnt = 0; Cnt < m_SourceCodeLines.Count; Cnt++)
            {
                Line = m_SourceCodeLines[Cnt];
                Line = Line.TrimStart(new char[] { '\t', ' ' });

                if (Line.StartsWith("namespace"))
                {
                    Parts = Line.Split(new char[] { ' ' });
                    Namespace = Parts[1];
                    break;
                }
            }

            for (int Cnt = 0; Cnt < m_SourceCodeLines.Count; Cnt++)
            {
                Line = m_SourceCodeLines[Cnt];

                if (Line.IndexOf("using") != -1)
                {
                    UsingLine = Cnt;
                    break;
                }
            }

            for (int Cnt = UsingLine; Cnt < m_SourceCodeLines.Count; Cnt++)
            {
                Line = m_SourceCodeLines[Cnt];

                if (Line.IndexOf("{") != -1) break;

                Index = Line.IndexOf("using");

                if (Index != -1)
                {
                    Index += "using ".Length;
                    
					m_UsingCollection.Add(Line.Substring(Index, Line.Length - 1 - Index));
                }
            }
			if (Namespace != "")
			{
				m_UsingCollection.Add(Namespace);
			}
        }

		/// <summary>
		/// Returns the first using namespace whose CCI directory has &lt;Name&gt;.cci, or "" if
		/// none does. Namespaces starting with "System" are looked up in the shared directory, and
		/// all others in the project directory. A missing directory throws, and that namespace is
		/// skipped. The file is matched by name in every letter folder of the namespace: under
		/// Mono a full name has '/' separators, and a new file goes into whichever of the "S" and
		/// "s" folders comes first.
		/// </summary>
		private string RetrieveNamespace(string Name)
		{
			string FoundNamespace = "";

			// Unlike RetrieveDatabaseEntry this returns the namespace name, which WriteAllMembers
			// uses to build a type field such as System.int.
			foreach (string Namespace in m_UsingCollection)
			{
                try
                {
                    if (Namespace.StartsWith("System"))
                    {
                        DirectoryInfo DInfo = new DirectoryInfo(m_AutoCompleteDirectory + "\\" + Namespace);

                        FileInfo[] FInfo = DInfo.GetFiles(Name + ".cci", SearchOption.AllDirectories);

                        foreach (FileInfo Info in FInfo)
                        {
                            FoundNamespace = Namespace;
                            break;
                        }
                    }
                    else
                    {
                        DirectoryInfo DInfo = new DirectoryInfo(m_AutoCompleteProjectDirectory + "\\" + Namespace);

                        FileInfo[] FInfo = DInfo.GetFiles(Name + ".cci", SearchOption.AllDirectories);

                        foreach (FileInfo Info in FInfo)
                        {
                            FoundNamespace = Namespace;
                            break;
                        }
                    }
                }
                catch {}

				if (FoundNamespace != "") break;
			}
			return(FoundNamespace);
		}

		/// <summary>
		/// Returns the full path of the first Name.cci found, trying the search list in order, or
		/// "" if none. With the list System, MyApp and Name Widget it searches
		/// &lt;shared&gt;\System and its subfolders, then &lt;project&gt;\MyApp and its subfolders;
		/// a missing folder throws and is skipped.
		/// </summary>
		private string RetrieveDatabaseEntry(string Name)
		{
			string Database = "";

			foreach (string Namespace in m_UsingCollection)
			{
                try
                {
                    if (Namespace.StartsWith("System"))
                    {
                        DirectoryInfo DInfo = new DirectoryInfo(m_AutoCompleteDirectory + "\\" + Namespace);

                        FileInfo[] FInfo = DInfo.GetFiles(Name + ".cci", SearchOption.AllDirectories);

                        foreach (FileInfo Info in FInfo)
                        {
                            Database = Info.FullName;
                            break;
                        }
                    }
                    else
                    {
                        DirectoryInfo DInfo = new DirectoryInfo(m_AutoCompleteProjectDirectory + "\\" + Namespace);

                        FileInfo[] FInfo = DInfo.GetFiles(Name + ".cci", SearchOption.AllDirectories);

                        foreach (FileInfo Info in FInfo)
                        {
                            Database = Info.FullName;
                            break;
                        }
                    }
                }
                catch {}

				if (Database != "") break;
			}
			return(Database);
		}

		/// <summary>
		/// Finds the member around the cursor: m_StartLine becomes the nearest PossibleMember line
		/// at or above LineNumber, and m_EndLine the line before the next one at or below it, or
		/// the header itself when the cursor is on it. A bound that is not found keeps its old
		/// value.
		/// </summary>
		private void CalcMethodBlock(int LineNumber)
		{
			int TempLine = LineNumber;
			string Line = "";

			do
			{
				Line = m_SourceCodeLines[TempLine];

				if (PossibleMember(Line))
				{
					m_StartLine = TempLine;
					break;
				}
				TempLine--;
			}while (TempLine >= 0);

			TempLine = LineNumber;

			int MaxLines = m_SourceCodeLines.Count;

			do
			{
				Line = m_SourceCodeLines[TempLine];

				if (PossibleMember(Line))
				{
					if (m_StartLine == TempLine)
					{
						m_EndLine = m_StartLine;
						return;
					}

					m_EndLine = TempLine - 1;
					return;
				}
				TempLine++;

			}while (TempLine < MaxLines);
		}

		/// <summary>
		/// Finds the declared type of Name in a method header: the text before the first match,
		/// back to the nearest space, '(' or ','. For "public void Draw(Graphics g, int x)" and g,
		/// the match is at 26, the scan starts at 24 and stops at '(' at 16, giving Graphics. No
		/// match (Index 0) gives "".
		/// </summary>
		private string ExtractTypeFromArguments(string Line, string Name)
		{
			try
			{
				int TypeEndIndex = 0;
				int LowIndex = 0;
				bool TypeIsQualified =false;
				
				// The \b anchors make only whole-word matches count: x matches in "int x" but not
				// inside "index".
				Match NameMatch = Regex.Match(Line, @"\b" + Name + @"\b");

				TypeEndIndex = NameMatch.Index;

				if (TypeEndIndex != 0)
				{
					TypeEndIndex -= 2;

					for (int t=TypeEndIndex;t>=0;t--)
					{
						if (Line[t] == ' ' || Line[t] == '(' || Line[t] == ',')
						{
							LowIndex = t + 1;
							break;
						}
						else if (!TypeIsQualified && Line[t] == '.')
						{
							TypeIsQualified = true;
						}
					}

					TypeEndIndex++;

					string TypeName = Line.Substring(LowIndex,TypeEndIndex - LowIndex);

					// An array parameter resolves to its element type: "int[] values" gives int.
					if (TypeName.EndsWith("[]") && !TypeIsQualified)
					{
						if (m_ArrayTypeIndex)
						{
							return(TypeName.Replace("[]",""));
						}
						return(TypeName.Replace("[]",""));
					}

					// A qualified type is split at the line's last '.': the search list becomes
					// the part before it and the part after is returned, so
					// "(System.Drawing.Graphics g)" gives Graphics with System.Drawing.
					if (TypeIsQualified)
					{
						int Index = Line.LastIndexOf(".");

						m_UsingCollection.Clear();
						m_UsingCollection.Add(Line.Substring(LowIndex, Index - LowIndex));

						return(Line.Substring(Index + 1, TypeEndIndex - (Index + 1)));
					}
					return(TypeName);
				}
				return("");
			}
			catch
			{
				return("");
			}
		}

		/// <summary>
		/// Searches m_StartLine + 1 through m_EndLine, inclusive, for the first line that declares
		/// Name as judged by TypeTest, and returns the first word of it that is not public,
		/// private, protected, static or internal: "\tFoo x = new Foo();" gives Foo, "private
		/// static Bar m_Y;" gives Bar. m_StartLine stays advanced by one afterwards.
		/// </summary>
		private string ExtractTypeFromMethodBody(string Name)
		{
			m_StartLine++;

			string LineText;
			string ItemType;
			string[] Parts;
			int LineIndex = m_StartLine;
			
			ItemType = "";
			LineText = "";
			
			for (;LineIndex<=m_EndLine;LineIndex++)
			{
				LineText = m_SourceCodeLines[LineIndex];
				
				if (LineText.Length > 5)
				{
					if (!LineText.TrimStart(new char[]{'\t',' '}).StartsWith("//"))
					{
						try
						{
							Match NameMatch = Regex.Match(LineText, @"\b" + Name + @"\b");

							// Index 0 means no match, or a match at column 0; either way the line
							// is skipped.
							if (NameMatch.Index != 0 && TypeTest(LineText, NameMatch.Index))
							{
								LineText = LineText.TrimStart(new char[]{'\t',' '});
								Parts = LineText.Split(' ');

								if (Parts[0] != "public" && Parts[0] != "private" && Parts[0] != "protected" && Parts[0] != "static" && Parts[0] != "internal")
								{
									ItemType = Parts[0];
								}
								else if (Parts[1] != "public" && Parts[1] != "private" && Parts[1] != "protected" && Parts[1] != "static" && Parts[1] != "internal")
								{
									ItemType = Parts[1];
								}
								else
								{
									ItemType = Parts[2];
								}

								break;
							}
						}
						catch
						{}
					}
				}
			}
			
			// Arrays and qualified names are reduced as in ExtractTypeFromArguments:
			// "System.IO.FileInfo info" returns FileInfo and sets the search list to System.IO.
			if (ItemType.EndsWith("[]") && ItemType.IndexOf(".") == -1)
			{
				if (m_ArrayTypeIndex)
				{
					return(ItemType.Replace("[]",""));
				}
				return(ItemType.Replace("[]",""));
			}

			if (ItemType.IndexOf(".") != -1)
			{
				int Index = ItemType.LastIndexOf(".");

				m_UsingCollection.Clear();
				m_UsingCollection.Add(ItemType.Substring(0, Index));

				return(ItemType.Substring(Index + 1, ItemType.Length - (Index + 1)));
			}
			return(ItemType);
		}

		/// <summary>
		/// Fills the list with overload signatures. A path with an empty piece ("a..b") returns
		/// true without filling anything. A single piece shows the constructor line of DatabasePath
		/// unless it is NONE; a longer path lists the last piece's signatures from the type reached
		/// through the earlier pieces. True means no exception, not that a match was found.
		/// </summary>
		private bool PopulateOverloads(string DatabasePath, CodeCompletionListView CTypeInfo)
		{
			if (ConsecutivePeriods()) return(true);

            ////////////////////////////////
            //	The name of the database  //
            //	file is required for      //
            //	further processing        //
            ////////////////////////////////
            if (m_MemberTokens.Length == 1)
            {
                try
                {
                    FileIO DatabaseIO = new FileIO(DatabasePath, Access.OpenTextRead);
                    // The first line of the files written here is their constructor line.
                    string ConstructorLine = DatabaseIO.ReadLineOfText();
                    DatabaseIO.CloseAll();

                    if (ConstructorLine != "NONE")
                    {
                        CTypeInfo.AddConstructors(ConstructorLine);
                    }
                    return(true);
                }
                catch
                {
                    return(false);
                }
            }
            ///////////////////////////////////
            //	Now that we have a database  //
            //	we will parse for the API    //
            //	entry.                       //
            ///////////////////////////////////
            else
            {
                try
				{
                    PopulateTypeInfo(DatabasePath, CTypeInfo, true, true);

                    // For the item whose text is the last piece, each sub-item after the first is
                    // passed to AddOverload.
                    foreach (ListViewItem LVItem in CTypeInfo.Items)
                    {
                        if (LVItem.Text == m_MemberTokens[m_MemberTokens.Length - 1])
                        {
                            for (int CntSubItem = 1; CntSubItem < LVItem.SubItems.Count; CntSubItem++)
                            {
                                CTypeInfo.AddOverload(LVItem.SubItems[CntSubItem].Text);
                            }
                            break;
                        }
                    }
					return(true);
				}
				catch
				{
					return(false);
				}
            }
		}

        /// <summary>
        /// Clears the list, follows the path's member pieces through the .cci files to the file to
        /// show, then adds that file's member lines. With BaseTypes false it stops at "******" and
        /// shows only the public part; with true it shows both parts and skips the marker. Returns
        /// false when a step hits a void member or the final file cannot be read.
        /// </summary>
        private bool PopulateTypeInfo(string DatabasePath, CodeCompletionListView CTypeInfo, bool BaseTypes, bool OverloadsRequired)
        {
            //////////////////////////////////////////
			//	Determine if an intermediate member	//
			//	can be found in the class hierarchy	//
			//	corresponding to the current member	//
			//	to obtain the correct CCI file		//
			//////////////////////////////////////////
			CTypeInfo.ClearEntries();

			if (m_MemberTokens.Length > 1 && !OverloadsRequired)
			{
				for (int MemberCount=1;MemberCount<=m_MemberTokens.Length-1;MemberCount++)
				{
					FileIO DatabaseIO = new FileIO(DatabasePath, Access.OpenTextRead);
					DatabaseIO.ReadLineOfText();

					string[] DatabaseFile = DatabaseIO.ReadTextFileToArray();
					DatabaseIO.CloseAll();

					string MemberLookup = ":" + m_MemberTokens[MemberCount].TrimEnd(new char[4]{'(',')','[',']'}) + ":";
				
					foreach (string MemberLine in DatabaseFile)
					{	
						if (MemberLine.IndexOf(MemberLookup) != -1)
						{
							string[] Parts = MemberLine.Split(':');

                            // A void type has no members to follow, so there is nothing to list.
                            if (Parts[1] == "void")
                            {
                                return (false);
                            }
                            else
                            {
                                // The search list becomes the type's namespace alone, so the next
                                // file is looked up only there.
                                m_UsingCollection.Clear();

                                m_UsingCollection.Add(Parts[1].Substring(0, Parts[1].LastIndexOf('.')));
                                DatabasePath = RetrieveDatabaseEntry(Parts[1].Substring(Parts[1].LastIndexOf('.') + 1, Parts[1].Length - (Parts[1].LastIndexOf('.') + 1)));
                            }
						}
					}
				}
			}
			else if (m_MemberTokens.Length > 1)
			{
				if (OverloadsRequired)
				{
					// Same walk for overloads, leaving out the last piece, whose signatures
					// PopulateOverloads picks from the final list.
					for (int MemberCount=1;MemberCount<m_MemberTokens.Length-1;MemberCount++)
					{
						FileIO DatabaseIO = new FileIO(DatabasePath, Access.OpenTextRead);
						DatabaseIO.ReadLineOfText();

						string[] DatabaseFile = DatabaseIO.ReadTextFileToArray();
						DatabaseIO.CloseAll();

						string MemberLookup = ":" + m_MemberTokens[MemberCount].TrimEnd(new char[4]{'(',')','[',']'}) + ":";

						foreach (string MemberLine in DatabaseFile)
						{	
							if (MemberLine.IndexOf(MemberLookup) != -1)
							{
								string[] Parts = MemberLine.Split(':');

                                if (Parts[1] == "void")
                                {
                                    return (false);
                                }
                                else
                                {
                                    m_UsingCollection.Clear();

                                    m_UsingCollection.Add(Parts[1].Substring(0, Parts[1].LastIndexOf('.')));
                                    DatabasePath = RetrieveDatabaseEntry(Parts[1].Substring(Parts[1].LastIndexOf('.') + 1, Parts[1].Length - (Parts[1].LastIndexOf('.') + 1)));
                                }
							}
						}
					}
				}
			}
			try
			{
				FileIO DatabaseIO = new FileIO(DatabasePath, Access.OpenTextRead);
				// The constructor line is read and dropped; only member lines are listed.
				DatabaseIO.ReadLineOfText();

				string[] DatabaseFile = DatabaseIO.ReadTextFileToArray();
				DatabaseIO.CloseAll();

				foreach (string MemberLine in DatabaseFile)
				{
					if (!BaseTypes && MemberLine == "******") break;

					if (MemberLine != "******")
					{
                        CTypeInfo.AddEntry(MemberLine);
					}
				}
				CTypeInfo.AutoSizeControl();

				return(true);
			}
			catch
			{
				return(false);
			}
        }

        /// <summary>
        /// Merges the class's own parsed members into a list already filled from the base type. The
        /// first pass drops base items whose text equals a member name, so re-declared members show
        /// the class's version. The second pass adds a member's text as a sub-item of a matching
        /// item among those present before it started, or else adds a new item with image 0 for
        /// properties, 3 for protected, 5 for private and 1 otherwise.
        /// </summary>
        private void AddCodeBlocksToTypeInfo(CodeCompletionListView TypeInfo)
        {
            int Size = m_CodeBlocks.Count;
            int Cnt;
            int Cnt2;
            CodeBlock Block;

            ///////////////////////////////////////
            //	Removed all memebers in database //
            //	that have been re-implemented in //
            //	the code block listing		     //
            ///////////////////////////////////////
            for (Cnt = 0; Cnt < Size; Cnt++)
            {
                Block = (CodeBlock)m_CodeBlocks[Cnt];
                
                for (Cnt2 = 0; Cnt2 < TypeInfo.Items.Count; Cnt2++)
                {
                    if (Block.Name == TypeInfo.Items[Cnt2].Text)
                    {
                        TypeInfo.Items.RemoveAt(Cnt2);
                    }
                }
            }
            //////////////////////////////////////
            //	Remove overloaded methods from	//
            //	database and add them to the	//
            //	items collection				//
            //////////////////////////////////////
            int ListSize = TypeInfo.Items.Count;
          
            for (Cnt = 0; Cnt < Size; Cnt++)
            {
                bool Overload = false;

                Block = (CodeBlock)m_CodeBlocks[Cnt];

                for (Cnt2 = 0; Cnt2 < ListSize; Cnt2++)
                {
                    if (Block.Name == TypeInfo.Items[Cnt2].Text)
                    {
                        TypeInfo.Items[Cnt2].SubItems.Add(Block.ToString());
                        Overload = true;
                    }
                }

                if (!Overload)
                {
                    ListViewItem ListItem = null;

                    if (Block.CodeBlockType == CodeBlockType.Property)
                    {
                        ListItem = new ListViewItem(Block.Name, 0);
                    }
                    else if (Block.Access == "protected")
                    {
                        ListItem = new ListViewItem(Block.Name, 3);
                    }
                    else if (Block.Access == "private")
                    {
                        ListItem = new ListViewItem(Block.Name, 5);
                    }
                    else
                    {
                        ListItem = new ListViewItem(Block.Name, 1);
                    }
                    ListItem.SubItems.Add(Block.ToString());
                    TypeInfo.AddEntry(ListItem);
                }
            }
        }

        /// <summary>
        /// Splits the path on '.' into m_MemberTokens and returns the root name with trailing '['
        /// or ']' and a leading '!' trimmed: "!items[].Count" gives items. A path with an empty
        /// piece gives "", and a path without '.' becomes a single token.
        /// </summary>
        private string FindNameFromMemberPath(string MemberPath)
        {
            if (MemberPath.IndexOf('.') != -1)
            {
                m_MemberTokens = MemberPath.Split('.');

                if (!ConsecutivePeriods())
                {
                    return (m_MemberTokens[0].TrimEnd(new char[] { '[', ']' }).TrimStart('!'));
                }
                return ("");
            }
            else
            {
                m_MemberTokens = new string[1] { MemberPath.TrimStart('!') };
                return (MemberPath.TrimStart('!'));
            }
        }

        /// <summary>
        /// True when any token is empty, which happens for "a..b" and for a path starting or ending
        /// with '.'.
        /// </summary>
        private bool ConsecutivePeriods()
        {
            bool ConsPeriods = false;

            foreach (string Token in m_MemberTokens)
            {
                if (Token == "")
                {
                    ConsPeriods = true;
                }
            }
            return (ConsPeriods);
        }

		/// <summary>
		/// Cuts the text left of the cursor down to the expression being completed, scanning right
		/// to left. A space or tab ends it; an unmatched '(' drops everything up to and including
		/// it and the scan restarts on the rest, so "    if (x.Count" gives x.Count. A balanced
		/// "(...)" passed on the way is kept, so "Foo(a).Bar" comes back whole.
		/// </summary>
		private string CreateMemberPath(string Line)
		{
			bool Parens		= false;
			bool Brackets	= false;
			bool OpParen	= false;
			bool OpBracket	= false;

			for (int Cnt = Line.Length - 1; Cnt >= 0; Cnt--)
			{
				if (Line[Cnt] == ' ' || Line[Cnt] == '\t')
				{
					return(Line.Substring(Cnt + 1, Line.Length - (Cnt + 1)));
				}
				else if (Line[Cnt] == '(' && !Parens)
				{
					Line = Line.Substring(Cnt + 1, Line.Length - (Cnt + 1));
					// Cnt is set to the new length so the loop's decrement restarts the scan at
					// the last character.
					Cnt = Line.Length;
				}
				else if (Line[Cnt] == '(' && Parens != false)
				{
					Parens = false;
					continue;
				}
				else if (Line[Cnt] == ')' && !Parens)
				{
					Parens = true;
				}
				else if (Line[Cnt] == ')' && Parens != false)
				{
					for (int Cnt1 = Cnt; Cnt1 >= 0; Cnt1--)
					{
						if (Line[Cnt1] == '(' && !OpParen)
						{
							OpParen = true;
							continue;
						}
						else if (Line[Cnt1] == '(')
						{
							if (OpParen)
							{
								Line = Line.Remove(Cnt1 + 1, Cnt - Cnt1);
								Cnt = Line.Length - 2;
								OpParen = false;
								Parens = false;
								break;
							}
						}
					}
				}
				else if (Line[Cnt] == '[' && !Brackets)
				{
					Line = Line.Substring(Cnt + 1, Line.Length - (Cnt + 1));
					Cnt = Line.Length - 1;
				}
				else if (Line[Cnt] == '[' && Brackets != false)
				{
					Line = Line.Substring(0, Cnt);
					Cnt = Line.Length - 1;
					Brackets = false;
					continue;
				}
				else if (Line[Cnt] == ']' && !Brackets)
				{
					Brackets = true;
				}
				else if (Line[Cnt] == ']')
				{
					if (Brackets)
					{
						for (int Cnt1 = Cnt; Cnt1 >= 0; Cnt1--)
						{
							if (Line[Cnt1] == '[' && !OpBracket)
							{
								OpBracket = true;
								continue;
							}
							else if (Line[Cnt1] == '[')
							{
								if (OpBracket)
								{
									Line = Line.Remove(Cnt1 + 1, Cnt - Cnt1);
									Cnt = Line.Length - 2;
									OpBracket = false;
									Brackets = false;
									break;
								}
							}
						}
					}
				}
			}
			return(Line);
		}


		#endregion

		/******************************************
		 *				Public Interface		  *
		 *****************************************/
		public void Initialize(StringCollection Lines)
		{
			// Keeps a reference to the caller's collection, not a copy, so later edits to it are
			// seen by the next Execute call.
			m_SourceCodeLines = Lines;
		}

		/// <summary>
		/// Rebuilds the CCI files for one open source file from its in-memory lines, without
		/// re-reading it from disk. Only the first namespace in the file is processed; the loop
		/// breaks after it. One Entry is reused for every class the namespace yields; it is a
		/// struct, so each Add stores a copy of it.
		/// </summary>
		public void RefreshProjectSourceFileCodeCompletion(string[] Lines, string FileName)
		{
			CodeCompletionUserTypeInfo Entry;
			string Line;
			string[] Parts;

			//	Clear out any entries
			m_CodeCompletionUserTypeInfoEntries.Clear();
			Entry = new CodeCompletionUserTypeInfo();

            try
			{
				for (int t=0;t<Lines.Length;t++)
				{
					Line = Lines[t];

					Line = Line.TrimStart(new char[] {'\t',' '});

					if (Line.StartsWith("namespace"))
					{
						Parts = Line.Split(new char[] {' '});

                        Directory.CreateDirectory(m_AutoCompleteProjectDirectory + "\\" + Parts[1]);

						RetrieveNamespaces(Lines, t);
						
						foreach (string Namespace in m_UsingCollection)
						{
							// UsedNamespaces becomes a '¬'-separated list ending with the file's
							// own namespace, e.g. System¬System.IO¬MyApp¬; readers trim the last
							// '¬' before splitting.
							Entry.UsedNamespaces += Namespace + "¬";
						}

						Entry.UsedNamespaces += Parts[1] + "¬";
	
						// t is passed by reference, so each call resumes after the previous class
						// and the loop ends once no declaration remains.
						while (PreProcessNamespaceClasses(Parts[1], Lines, ref t))
						{
							Entry.StartLine = m_StartLine;
							Entry.EndLine = m_EndLine;
							Entry.FileName = FileName;
							Entry.Type = m_ClassName;
							Entry.BaseType = m_BaseClassName;
							Entry.Namespace = Parts[1];
							// The target path follows the same layout as
							// WriteMemberInfoToDatabase: class Foo in MyApp goes to
							// <project>\MyApp\F\Foo.cci. An empty class name throws here and ends
							// the scan, but the entries gathered so far are still processed.
							Entry.CodeCompletionEntry = m_AutoCompleteProjectDirectory + "\\" + Parts[1] + "\\" + m_ClassName[0] + "\\" + m_ClassName + ".cci";
							m_CodeCompletionUserTypeInfoEntries.Add(Entry);
						}
						break;
					}
				}
			}
			catch
			{}

            ProcessUserTypeEntries(Lines);
		}

        /// <summary>
        /// Rebuilds .cci files for the classes in the given source files. With Delete true the
        /// whole project directory is removed first, including files written by
        /// PrepareProjectDllFilesCodeCompletion, which share it. All files' classes are recorded
        /// before any is written, so ProcessParentCodeCompletion can find base classes across
        /// files.
        /// </summary>
        public void PrepareProjectSourceFilesCodeCompletion(string[] ProjectFiles, bool Delete)
        {
            FileIO Input = null;
            string[] Lines;
            string Line;
            string[] Parts;

            m_CodeCompletionUserTypeInfoEntries.Clear();
            
            try
            {
                if (Directory.Exists(m_AutoCompleteProjectDirectory))
                {
                    if (Delete)
					{
						Directory.Delete(m_AutoCompleteProjectDirectory, true);
					}
                }

                if (!Directory.Exists(m_AutoCompleteProjectDirectory))
                {
                    Directory.CreateDirectory(m_AutoCompleteProjectDirectory);
                }
            }
            catch (Exception ex)
            {
                // A directory error is shown and ends the whole call.
                MessageBox.Show(ex.Message);
                return;
            }

			foreach (string FileName in ProjectFiles)
			{
                try
                {
                    // A fresh entry per file, so UsedNamespaces does not carry over between files.
                    CodeCompletionUserTypeInfo Entry = new CodeCompletionUserTypeInfo();

                    Input = new FileIO(FileName, Access.OpenTextRead);

                    Lines = Input.ReadTextFileToArray();

                    for (int Cnt = 0; Cnt < Lines.Length; Cnt++)
                    {
                        Line = Lines[Cnt];

                        Line = Line.TrimStart(new char[] { '\t', ' ' });

                        if (Line.StartsWith("namespace"))
                        {
                            Parts = Line.Split(new char[] { ' ' });

                            Directory.CreateDirectory(m_AutoCompleteProjectDirectory + "\\" + Parts[1]);

                            RetrieveNamespaces(Lines, Cnt);

                            foreach (string Namespace in m_UsingCollection)
                            {
                                Entry.UsedNamespaces += Namespace + "¬";
                            }

                            Entry.UsedNamespaces += Parts[1] + "¬";

                            while (PreProcessNamespaceClasses(Parts[1], Lines, ref Cnt))
                            {
                                Entry.StartLine = m_StartLine;
                                Entry.EndLine = m_EndLine;
                                Entry.FileName = FileName;
                                Entry.Type = m_ClassName;
                                Entry.BaseType = m_BaseClassName;
                                Entry.Namespace = Parts[1];
                                Entry.CodeCompletionEntry = m_AutoCompleteProjectDirectory + "\\" + Parts[1] + "\\" + m_ClassName[0] + "\\" + m_ClassName + ".cci";
                                m_CodeCompletionUserTypeInfoEntries.Add(Entry);
                            }
                            break;
                        }
                    }
                }
                catch
                { }
                finally
                {
                    if (Input != null)
                    {
                        Input.CloseAll();
                    }
                }
            }

            ProcessUserTypeEntries();
        }
        
        /// <summary>
        /// Writes a .cci file for each eligible type of each assembly, using reflection. With
        /// Delete true the project directory, shared with source-derived files, is removed first.
        /// </summary>
        public void PrepareProjectDllFilesCodeCompletion(string[] DllFiles, bool Delete)
		{
            try
            {
                if (Directory.Exists(m_AutoCompleteProjectDirectory))
                {
                    if (Delete)
					{
						Directory.Delete(m_AutoCompleteProjectDirectory, true);
					}
                }

                if (!Directory.Exists(m_AutoCompleteProjectDirectory))
                {
                    Directory.CreateDirectory(m_AutoCompleteProjectDirectory);
                }
            }
            catch (Exception E)
            {
                MessageBox.Show(E.Message);
                return;
            }

			foreach (string DllFile in DllFiles)
			{
				try
				{
					// The try covers the whole assembly: if loading or GetTypes throws, or any
					// type fails, the message is shown and the rest of that assembly is skipped;
					// the next assembly is still tried.
					Assembly MyAssembly = Assembly.LoadFile(DllFile);
					Type[] MyTypes = MyAssembly.GetTypes();

					foreach (Type MyType in MyTypes)
					{
						// Types are written when the name starts with an ASCII capital and the
						// namespace is set; non-enum types must also contain a lowercase ASCII
						// letter and not be interfaces, so a class named IO is skipped while an
						// enum named IO is kept.
						if (MyType.Name[0] >='A' && MyType.Name[0] <= 'Z' && MyType.Namespace != null)
						{
							bool UpperCase = true;

							for (int a=0;a<MyType.Name.Length;a++)
							{
								if (MyType.Name[a] >= 'a' && MyType.Name[a] <= 'z')
								{
									UpperCase = false;
									break;
								}
							}
				
							if (!MyType.IsInterface && !UpperCase && !MyType.IsEnum)
							{
                                Directory.CreateDirectory(m_AutoCompleteProjectDirectory + "\\" + MyType.Namespace);

								// The file is named through SystemTypes, so Int32 is stored as
								// int.cci, the spelling member lines use in their type fields.
								string FileName = SystemTypes(MyType.Name);

                                if (!File.Exists(m_AutoCompleteProjectDirectory + "\\" + MyType.Namespace + "\\" + FileName[0] + "\\" + FileName))
                                {
                                    // File order: constructor line, public properties, public
                                    // methods, "******", non-public properties, protected methods;
                                    // PopulateTypeInfo with BaseTypes false stops at the marker.
                                    m_MemberInfo.Clear();

                                    ProcessConstructorsOfType(MyType);
                                    ProcessPropertiesOfType(MyType, false);
                                    ProcessMethodsOfType(MyType, false);
                                    m_MemberInfo.Add("******");
                                    ProcessPropertiesOfType(MyType, true);
                                    ProcessMethodsOfType(MyType, true);

									WriteMemberInfoToDatabase(MyType.Namespace, FileName);
                                }

							}
							else if (MyType.IsEnum)
							{
                                Directory.CreateDirectory(m_AutoCompleteProjectDirectory + "\\" + MyType.Namespace);

                                // Enums use the same folder layout without SystemTypes renaming.
                                if (!File.Exists(m_AutoCompleteProjectDirectory + "\\" + MyType.Namespace + "\\" + MyType.Name[0] + "\\" + MyType.Name))
                                {
                                    m_MemberInfo.Clear();

                                    ProcessEnumNames(MyType);
									WriteMemberInfoToDatabase(MyType.Namespace, MyType.Name);
                                }
							}
						}
					}
				}
				catch(Exception Excep)
				{MessageBox.Show(Excep.Message);}
			}
		}

		/// <summary>
		/// Fills TypeInfo with the members of whatever the expression left of the cursor refers to,
		/// hiding the list first. The root name is tried in turn as a type name, a field of the
		/// enclosing class, a parameter of the enclosing method, and a local declared above the
		/// cursor; base and this are read from the class declaration. On success DisplayTypeInfo
		/// and CaptureText are set; any failure is silent.
		/// </summary>
		public void ExecuteTypeInfo(int LineNumber, int LinePosX, CodeCompletionListView TypeInfo)
		{
            TypeInfo.Visible = false;

            try
			{
				string MemberPath;
				string Name;
				string IntrinsicTypeDatabasePath;


                m_LinePosX = LinePosX;
                 
                // Only the text left of the cursor column is used; a LinePosX past the line's end
                // throws and ends the call silently.
                MemberPath = CreateMemberPath((m_SourceCodeLines[LineNumber]).Substring(0, LinePosX));

                Name = FindNameFromMemberPath(MemberPath);

				IntrinsicTypeDatabasePath = "";

                if (Name != "")
                {
                    // Search list: the file's using directives plus its namespace.
                    RetrieveNamespaces();

                    if (Name != "base" && Name != "this")
                    {
                        // First the root itself as a type name, as in a static member access.
                        IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(Name);

                        if (IntrinsicTypeDatabasePath != "")
                        {
                            if (PopulateTypeInfo(IntrinsicTypeDatabasePath, TypeInfo, false, false))
                            {
                                m_DisplayTypeInfo = true;
                                m_CaptureText = true;
                                return;
                            }
                        }

                        // Then a field of the enclosing class.
                        string Type = ExtractTypeFromClass(LineNumber, Name);

                        if (Type != "")
                        {
                            IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(Type);
                            
                            if (IntrinsicTypeDatabasePath != "")
                            {
                                if (PopulateTypeInfo(IntrinsicTypeDatabasePath, TypeInfo, false, false))
                                {
                                    m_DisplayTypeInfo = true;
                                    m_CaptureText = true;
                                    return;
                                }
                            }
						}
						
                        // Then a parameter: m_StartLine becomes the enclosing member's header
                        // line.
                        CalcMethodBlock(LineNumber);

                        Type = ExtractTypeFromArguments(m_SourceCodeLines[m_StartLine], Name);

                        if (Type != "")
                        {
                            IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(Type);

                            if (IntrinsicTypeDatabasePath != "")
                            {
                                if (PopulateTypeInfo(IntrinsicTypeDatabasePath, TypeInfo, false, false))
                                {
                                    m_DisplayTypeInfo = true;
                                    m_CaptureText = true;
                                    return;
                                }
                            }
                        }

                        // Finally a local, searched from the line after the header up to the line
                        // above the cursor. m_UsingCollection is not restored between these steps,
                        // so a qualified type found by an earlier step narrows the later lookups.
                        m_EndLine = LineNumber - 1;
                        
                        Type = ExtractTypeFromMethodBody(Name);

                        if (Type != "")
                        {
                            IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(Type);

                            if (IntrinsicTypeDatabasePath != "")
                            {
                                if (PopulateTypeInfo(IntrinsicTypeDatabasePath, TypeInfo, false, false))
                                {
                                    m_DisplayTypeInfo = true;
                                    m_CaptureText = true;
                                    return;
                                }
                            }
                        }
					}
                    else if (Name == "base")
                    {
                        // For base the declaration is the line just above m_StartLine, and
                        // BaseTypes true shows the protected part as well.
                        FindClassStart(LineNumber, false);
                        string BaseType = ExtractBaseType(m_SourceCodeLines[m_StartLine - 1]);

                        IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(BaseType);
                        
                        if (IntrinsicTypeDatabasePath != "")
                        {
                            if (PopulateTypeInfo(IntrinsicTypeDatabasePath, TypeInfo, true, false))
                            {
                                m_DisplayTypeInfo = true;
                                m_CaptureText = true;
                                return;
                            }
                        }
                    }
                    else if (Name == "this")
                    {
                        // For this the range runs to the next class declaration, so FindAllMembers
                        // gets the whole class, private members included; a class without a base
                        // shows object's file before its own members are merged in.
                        FindClassStart(LineNumber, true);
                        string BaseType = ExtractBaseType(m_SourceCodeLines[m_StartLine - 1]);

                        if (BaseType == "")
                        {
                            BaseType = "object";
                        }

                        IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(BaseType);

                        if (IntrinsicTypeDatabasePath != "")
                        {
                            FindAllMembers();

                            if (PopulateTypeInfo(IntrinsicTypeDatabasePath, TypeInfo, true, false))
                            {
                                AddCodeBlocksToTypeInfo(TypeInfo);
                                m_DisplayTypeInfo = true;
                                m_CaptureText = true;
                                return;
                            }
                        }
                    }
                }
            }
            catch{}
        }

        /// <summary>
        /// Fills TypeInfo with overload signatures for the call being typed. A dotted path resolves
        /// its root like ExecuteTypeInfo and lists the last piece's signatures; a lone name on a
        /// line with "new" and "=" is taken as a type and its constructors shown; this and base use
        /// the class or its base. The names for, while, if and switch are ignored.
        /// </summary>
        public void ExecuteOverloads(int LineNumber, int LinePosX, CodeCompletionListView TypeInfo)
		{
            try
            {
                string MemberPath;
                string Name;
                string IntrinsicTypeDatabasePath;

                m_LinePosX = LinePosX;

                MemberPath = CreateMemberPath((m_SourceCodeLines[LineNumber]).Substring(0, LinePosX));

                Name = FindNameFromMemberPath(MemberPath);

                IntrinsicTypeDatabasePath = "";

                if (Name != "" && Name != "for" && Name != "while" && Name != "if" && Name != "switch" && Name != "this" && Name != "base")
                {
                    RetrieveNamespaces();

                    if (m_MemberTokens.Length > 1)
                    {
                        IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(Name);

                        if (IntrinsicTypeDatabasePath != "")
                        {
                            if (PopulateOverloads(IntrinsicTypeDatabasePath, TypeInfo))
                            {
                                m_DisplayOverloads = true;
                                return;
                            }
						}

                        string Type = ExtractTypeFromClass(LineNumber, Name);

                        if (Type != "")
                        {
                            IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(Type);

                            if (IntrinsicTypeDatabasePath != "")
                            {
                                if (PopulateOverloads(IntrinsicTypeDatabasePath, TypeInfo))
                                {
                                    m_DisplayOverloads = true;
                                    return;
                                }
                            }
                        }

                        CalcMethodBlock(LineNumber);

 
                        Type = ExtractTypeFromArguments(m_SourceCodeLines[m_StartLine], Name);

                        if (Type != "")
                        {
                            IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(Type);

                            if (IntrinsicTypeDatabasePath != "")
                            {
                                if (PopulateOverloads(IntrinsicTypeDatabasePath, TypeInfo))
                                {
                                    m_DisplayOverloads = true;
                                    return;
                                }
                            }
                        }

                        m_EndLine = LineNumber - 1;

                        Type = ExtractTypeFromMethodBody(Name);

                        if (Type != "")
                        {
                            IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(Type);

                            if (IntrinsicTypeDatabasePath != "")
                            {
                                if (PopulateOverloads(IntrinsicTypeDatabasePath, TypeInfo))
                                {
                                    m_DisplayOverloads = true;
                                    return;
                                }
                            }
                        }
                    }
                    else if (m_SourceCodeLines[LineNumber].IndexOf("new") != -1 && m_SourceCodeLines[LineNumber].IndexOf("=") != -1)
                    {
                        IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(Name);

                        if (PopulateOverloads(IntrinsicTypeDatabasePath, TypeInfo))
                        {
                            m_DisplayOverloads = true;
                        }
                    }
                }
                else
                {
                    string BaseType;

                    if (Name == "this")
                    {
                        FindClassStart(LineNumber, true);
                        BaseType = ExtractBaseType(m_SourceCodeLines[m_StartLine - 1]);

                        if (BaseType == "")
                        {
                            BaseType = "object";
                        }

                        IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(BaseType);

                        if (IntrinsicTypeDatabasePath != "")
                        {
                            // For this the base file fills the list, the class's own members are
                            // merged in, and if an item matches the last piece the list is
                            // replaced by that item's signatures.
                            FindAllMembers();

                            if (PopulateOverloads(IntrinsicTypeDatabasePath, TypeInfo))
                            {
                                AddCodeBlocksToTypeInfo(TypeInfo);

                                foreach (ListViewItem LVItem in TypeInfo.Items)
                                {
                                    if (LVItem.Text == m_MemberTokens[m_MemberTokens.Length - 1])
                                    {
                                        TypeInfo.ClearEntries();

                                        for (int MemberCount = 1; MemberCount < LVItem.SubItems.Count; MemberCount++)
                                        {
                                            TypeInfo.AddOverload(LVItem.SubItems[MemberCount].Text);
                                        }
                                        break;
                                    }
                                }

                                m_DisplayOverloads = true;
                            }
                        }
                    }
                    else if (Name == "base")
                    {
                        // For base the same lookup runs without the class's own members, using
                        // object when the declaration names no base.
                        FindClassStart(LineNumber, false);
                        BaseType = ExtractBaseType(m_SourceCodeLines[m_StartLine - 1]);

                        if (BaseType == "")
                        {
                            BaseType = "object";
                        }

                        IntrinsicTypeDatabasePath = RetrieveDatabaseEntry(BaseType);
                        
                        if (IntrinsicTypeDatabasePath != "")
                        {
                            if (PopulateOverloads(IntrinsicTypeDatabasePath, TypeInfo))
                            {
                                m_DisplayOverloads = true;
                            }
                        }
                    }
                }
            }
            catch{}
        }
	}
}
