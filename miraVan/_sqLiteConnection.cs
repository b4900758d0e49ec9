/*
 * Declares an internal class with an empty parameterless constructor and no members.
 */
using SQLite;
namespace miraVan
{ 
	class _sqLiteConnection
	{
		public _sqLiteConnection()
		{
		}
	}
}
