/*
 * Plain field record for a type: file, base type, namespace, used namespaces, and start and end
 * lines.
 */
using System;

namespace TeldaLix.Structures
{
	internal struct CodeCompletionUserTypeInfo
	{
		public string FileName;
		public string BaseType;
		public string Type;
		public string Namespace;
		public string CodeCompletionEntry;
		public string UsedNamespaces;
		public int StartLine;
		public int EndLine;
	}
}
