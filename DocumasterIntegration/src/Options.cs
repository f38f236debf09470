namespace DocumasterIntegration
{
	/// <summary>
	/// Options for the wrapper; it creates one and sets none.
	/// </summary>
	public class Options
	{
	}
}
