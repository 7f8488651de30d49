using System;
using System.Text;

namespace TeldaLix.Strings
{
	/// <summary>
	/// String helpers shared by the editor and the printer.
	/// </summary>
	public class StringGenericMethods
	{
		/// <summary>
		/// Expands each tab to spaces up to the next multiple of TabSize, so columns line up as
		/// they do in the editor.
		/// </summary>
		public static string ReplaceTabsWithSpaces(string Line, int TabSize)
		{
			StringBuilder Result = new StringBuilder();

			for (int i = 0; i < Line.Length; i++)
			{
				if (Line[i] == '\t')
				{
					Result.Append(' ', TabSize - (Result.Length % TabSize));
				}
				else
				{
					Result.Append(Line[i]);
				}
			}
			return Result.ToString();
		}

		/// <summary>
		/// The indentation level after the given lines: each '{' opens one level, each '}' closes
		/// one, and the level never falls below zero.
		/// </summary>
		public static int CalcTabSize(string[] Lines)
		{
			int TabSize = 0;

			foreach (string Line in Lines)
			{
				foreach (char c in Line)
				{
					if (c == '{')
					{
						TabSize++;
					}
					else if (c == '}' && TabSize > 0)
					{
						TabSize--;
					}
				}
			}
			return TabSize;
		}

		/// <summary>
		/// Counts how many times Character repeats in Line from Start onward, stopping at the first
		/// other character.
		/// </summary>
		public static int CharacterDifference(string Line, char Character, int Start)
		{
			int i = Start;

			while (i < Line.Length && Line[i] == Character)
			{
				i++;
			}
			return i - Start;
		}
	}
}
