// Stand-in for the maker's hidden string table: it decodes nothing and returns the placeholder
// "ds" + n, under which the data that the code reaches through it is named.
namespace StringResources
{
	public static class StringTable
	{
		public static string ds(int n)
		{
			return "ds" + n;
		}
	}
}
