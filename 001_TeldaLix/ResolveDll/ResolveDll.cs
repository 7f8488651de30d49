/// <summary>
/// ResolveDll.exe, which LoadProject and Add File start from the IDE's folder: writes the code
/// completion files of the project's DLLs (the second argument, joined by '¬') into the folder
/// given first, through the IDE's own CodeCompletionManager.
/// </summary>
class ResolveDll
{
	static void Main(string[] Args)
	{
		TeldaLix.Managers.CodeCompletionManager Manager = new TeldaLix.Managers.CodeCompletionManager();
		Manager.ProjectAutoCompleteDirectory = Args[0];
		Manager.PrepareProjectDllFilesCodeCompletion(Args[1].Split(new char[]{'¬'}, System.StringSplitOptions.RemoveEmptyEntries), false);
	}
}
