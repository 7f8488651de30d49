/*
 * Shared enumerations. Access picks how FileIO opens a file and which reader or writer it builds.
 * ItemInfo picks whether a tree node's text, tag or both are written and read.
 */
namespace IXREMEX.Enumerations
{
    #region Enumerations
	
	public enum ProjectType
	{
		Exe,
		Dll,
		Asp
	};

    public enum FileType
    {
        Text,
        Source,
        AspNet,
        WebControl,
        Xml,
        Resource
    };

    public enum Access
    {
        OpenTextRead,
        OpenBinaryRead,
        CreateUnicodeWrite,
        CreateUTF8Write,
        CreateASCIIWrite,
        CreateBinaryWrite,
        /// <summary>
        /// Opens with FileMode.Append, so existing text is kept; the Create values replace the
        /// file.
        /// </summary>
        AppendText
    };

    public enum ItemInfo
    {
        Text,
        Tag,
        /// <summary>
        /// Both stores two lines per node, text then tag; reading stops when either line is
        /// missing, so an unpaired last line is dropped.
        /// </summary>
        Both
    }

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
	
	public enum ScrollingDirection
	{
		None,
		Up,
		Down,
		Left,
		Right
	}

	public enum ScreenQuadrant
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
				
	public enum CodeBlockType
	{
		Class,
		Constructor,
		Property,
		Method
	};

    public enum Modifiers
    {
        Public,
        Private,
        Protected,
        Internal
    };
	
	#endregion
}
