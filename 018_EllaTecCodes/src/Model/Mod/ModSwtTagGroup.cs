/*
 * Plain auto-property data holder for a tag group; unset strings are null, integers zero.
 */
namespace EllaTec.Codes.Model.Mod
{
	public class ModSwtTagGroup
	{
		public int id
		{
			get;
			set;
		}

		public string name
		{
			get;
			set;
		}

		public int isdelete
		{
			get;
			set;
		}

		public int type
		{
			get;
			set;
		}

		public int ordertype
		{
			get;
			set;
		}
	}
}
