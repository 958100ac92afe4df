/*
 * Holds a byte count and converts it to larger units by repeated integer division by 1024, or back
 * by repeated multiplication, and formats a size as text with the largest fitting unit.
 */
using System;
using Quasaren.Core.Business.Models.Entities;

namespace Quasaren.Core.IO
{
	public class ByteUnit : BaseEntity
	{
		private static readonly String[] SizeSuffixes = { "", "Kb", "Mb", "Gb", "Tb" };

		long _bytes = 0;

		public ByteUnit(long bytes)
		{
			_bytes = bytes;
		}

		public long Bytes
		{
			get { return _bytes; }
		}

		public long KiloBytes
		{
			get { return ByteToKiloByte(_bytes); }
		}

		public long MegaBytes
		{
			// Each step truncates, e.g. 1,572,864 bytes gives 1536 kilobytes and then 1 megabyte,
			// not 1.5.
			get { return KiloBytes / 1024; }
		}

		public long GigaBytes
		{
			get { return MegaBytes / 1024; }
		}

		public static long ByteToKiloByte(long l)
		{
			return l / 1024;
		}

		public static long ByteToMegaByte(long l)
		{
			return ByteToKiloByte(l) / 1024;

		}

		public static long ByteToGigaByte(long l)
		{
			return ByteToMegaByte(l) / 1024;
		}

		public static long KiloBytesToByte(long l)
		{
			return l * 1024;
		}

		public static long MegaByteToByte(long l)
		{
			return KiloBytesToByte(l) * 1024;
		}

		public static long GigaByteToByte(long l)
		{
			return MegaByteToByte(l) * 1024;
		}

		public static String GetStringFileSize(long l)
		{
			return GetStringFileSize(l , 0);
		}

		static String GetStringFileSize(decimal d , int i )
		{
			// Divides by 1024 until the value is below 1024 or the last suffix is reached, keeping
			// fractions in decimal: 1536 becomes 1.5 with suffix Kb, while 500 stays below 1024
			// and gets the empty suffix, so only a space follows it.
			if ( d < 1024 || i >= SizeSuffixes.Length - 1 )
				return d.ToString("0.0") + " " + SizeSuffixes[i];
			return GetStringFileSize( d / 1024 , ++i );
		}


	}
}
