using System.Collections.Specialized;

namespace TeldaLix.Managers
{
	/// <summary>
	/// One object read from a form's code: its declaration, the object created for it, and the
	/// references and collection entries to resolve once every object exists.
	/// </summary>
	internal class FormObject
	{
		public string Name;
		public string Type;
		public string Modifier;
		public object ThisObject;
		public StringCollection FormObjectsReference = new StringCollection();
		public StringCollection FormObjectsCollections = new StringCollection();
	}
}
