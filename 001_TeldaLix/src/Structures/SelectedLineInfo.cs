/*
 * Plain record of a line number, float start and end indexes, and text.
 */
namespace TeldaLix.Structures
{
	internal struct SelectedLineInfo
	{
		public float Number;
		public float StartIndex;
		public float EndIndex;
		public string Text;
	}
}
