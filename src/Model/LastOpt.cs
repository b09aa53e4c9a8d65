/*
 * Keeps one shared, lazily created record of the last display choice: a display type number, a
 * file path, a long time value and a list of (x, y, text) entries. Every property reads and writes
 * its field directly, with no checks and no change notices.
 */
using System.Collections.Generic;

namespace MiteRex.Model
{
	public class LastOpt
	{
		private static LastOpt _default;
		private int displayType;
		private string sFile;
		private long time;
		private List<(int x, int y, string content)> model;

		/// <summary>
		/// Built on the first read and reused by every later read, without locking; the implicit
		/// public constructor still lets other instances be made.
		/// </summary>
		public static LastOpt Default
		{
			get
			{
				if (_default == null)
				{
					_default = new LastOpt();
				}
				return _default;
			}
		}

		public int DisplayType
		{
			get
			{
				return displayType;
			}
			set
			{
				displayType = value;
			}
		}

		public string SFile
		{
			get
			{
				return sFile;
			}
			set
			{
				sFile = value;
			}
		}

		public long Time
		{
			get
			{
				return time;
			}
			set
			{
				time = value;
			}
		}

		public List<(int x, int y, string content)> Model
		{
			get
			{
				return model;
			}
			set
			{
				model = value;
			}
		}

		/// <summary>
		/// Puts the type back to 0, the path to an empty string and the list to null; Time keeps
		/// whatever value it had.
		/// </summary>
		private void init()
		{
			DisplayType = 0;
			SFile = "";
			Model = null;
		}
	}
}
