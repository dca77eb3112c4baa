/*
 * Holds a tag's fields as plain auto-properties with no logic; unset strings are null and integers
 * zero.
 */
namespace EllaTec.Codes.Model.Mod
{
	public class ModSwtTag
	{
		public int id
		{
			get;
			set;
		}

		public int gid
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

		public string remark
		{
			get;
			set;
		}

		public string color
		{
			get;
			set;
		}

		public int ishuichuan
		{
			get;
			set;
		}
	}
}
