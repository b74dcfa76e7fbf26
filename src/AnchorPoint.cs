namespace AssemblyCSharp
{
	/// <summary>
	/// The screens the view pans between. Each value indexes InputHandlerScript.anchorPoints, and
	/// the view starts on MAINMENU.
	/// </summary>
	public enum AnchorPoint
	{
		MAINMENU = 0,
		START = 1,
		UPGRADE = 2,
		UPGRADEINFO = 3,
		HELP = 4,
	}
}
