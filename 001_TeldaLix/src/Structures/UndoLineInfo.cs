/*
 * Plain record pairing a Set flag with a line number and text.
 */
namespace TeldaLix.Structures
{
	internal struct UndoLineInfo
	{ 
		public bool Set;
		public int Number;
		public string Text;
	}
}
