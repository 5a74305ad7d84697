// Stand-in for the UniClipboard plug-in (the system clipboard): it keeps the text set last.
public static class UniClipboard
{
	static string text = "";

	public static void SetText(string str) => text = str ?? "";
	public static string GetText() => text;
}
