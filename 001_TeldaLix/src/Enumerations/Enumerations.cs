/*
 * Enumerations shared across the program for scrolling, sizing handles, project and file kinds,
 * scroll-bar visibility, screen quadrants, docking, file access modes, member modifiers, item
 * info, code blocks, unpinned sides and menu shortcuts. Each member takes its default numeric
 * value by position, so the first member listed is the default value of any field of that enum
 * type.
 */
namespace TeldaLix.Enumerations
{
	public enum ScrollingDirection
	{
		None,
		Up,
		Down,
		Left,
		Right
	}

	/// <summary>
	/// The handles run clockwise from TopLeft (0) to MiddleLeft (7), with None last at 8, so a
	/// defaulted SizeButton is TopLeft, not None.
	/// </summary>
	public enum SizeButton
	{
		TopLeft,
		TopMiddle,
		TopRight,
		MiddleRight,
		BottomRight,
		BottomMiddle,
		BottomLeft,
		MiddleLeft,
		None
	}
	
	public enum ProjectType
	{
		Exe,
		Dll,
		Asp
	}
	
	public enum FileType
	{
		Text,
		Source,
		AspNet,
		WebControl,
		Xml,
		Resource
	}
	
	public enum UserScrollBarsStatus
	{
		BothHidden,
		BothVisible,
		BothVisiblePermanent
	}

	public enum ScreenQuadrant
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
	
	public enum DockStatus
	{
		Left,
		Right,
		Top,
		Bottom,
		Undocked
	}	
	
	public enum Access
	{
		OpenTextRead,
		OpenBinaryRead,
		CreateUnicodeWrite,
		CreateUTF8Write,
		CreateASCIIWrite,
		CreateBinaryWrite,
		AppendText
	}
	
	public enum Modifiers
	{
		Public,
		Private,
		Protected,
		Internal
	}

	public enum ItemInfo
	{
		Text,
		Tag,
		Both
	}

	public enum CodeBlockType
	{
		Class,
		Constructor,
		Property,
		Method
	}

	public enum UnpinnedDockIndicatorSelected
	{
		Left,
		Right,
		None
	}

	/// <summary>
	/// Values are positional: None is 0, CtrlA to CtrlZ are 1 to 26, and ShiftCtrlA to ShiftCtrlZ
	/// are 27 to 52, so ShiftCtrlA equals CtrlA plus 26.
	/// </summary>
	public enum MenuShortcut
	{
		None,
		CtrlA,
		CtrlB,
		CtrlC,
		CtrlD,
		CtrlE,
		CtrlF,
		CtrlG,
		CtrlH,
		CtrlI,
		CtrlJ,
		CtrlK,
		CtrlL,
		CtrlM,
		CtrlN,
		CtrlO,
		CtrlP,
		CtrlQ,
		CtrlR,
		CtrlS,
		CtrlT,
		CtrlU,
		CtrlV,
		CtrlW,
		CtrlX,
		CtrlY,
		CtrlZ,
		ShiftCtrlA,
		ShiftCtrlB,
		ShiftCtrlC,
		ShiftCtrlD,
		ShiftCtrlE,
		ShiftCtrlF,
		ShiftCtrlG,
		ShiftCtrlH,
		ShiftCtrlI,
		ShiftCtrlJ,
		ShiftCtrlK,
		ShiftCtrlL,
		ShiftCtrlM,
		ShiftCtrlN,
		ShiftCtrlO,
		ShiftCtrlP,
		ShiftCtrlQ,
		ShiftCtrlR,
		ShiftCtrlS,
		ShiftCtrlT,
		ShiftCtrlU,
		ShiftCtrlV,
		ShiftCtrlW,
		ShiftCtrlX,
		ShiftCtrlY,
		ShiftCtrlZ
	}
}
