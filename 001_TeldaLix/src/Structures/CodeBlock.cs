using TeldaLix.Enumerations;

namespace TeldaLix.Structures
{
	/// <summary>
	/// A member read from a project's source: a method with its parameter list, or a field or
	/// property with "{get;set};". ToString gives the signature the overload label shows.
	/// </summary>
	internal class CodeBlock
	{
		private string m_Name;
		private string m_Parameters;
		private string m_ReturnType;
		private CodeBlockType m_CodeBlockType;
		private string m_Access;

		public CodeBlock(string Name, string Parameters, string ReturnType, CodeBlockType BlockType, bool NewType, string Comment, string Access)
		{
			m_Name = Name;
			m_Parameters = Parameters;
			m_ReturnType = ReturnType;
			m_CodeBlockType = BlockType;
			m_Access = Access;
		}

		public string Name
		{
			get { return m_Name; }
		}

		public string ReturnType
		{
			get { return m_ReturnType; }
		}

		public CodeBlockType CodeBlockType
		{
			get { return m_CodeBlockType; }
		}

		public string Access
		{
			get { return m_Access; }
		}

		/// <summary>
		/// "void Write(string value)" for a method, "int Count {get;set};" for a property.
		/// </summary>
		public override string ToString()
		{
			if (m_CodeBlockType == CodeBlockType.Property)
			{
				return m_ReturnType + " " + m_Name + " " + m_Parameters;
			}
			return m_ReturnType + " " + m_Name + m_Parameters;
		}
	}
}
