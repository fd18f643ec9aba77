using System;

namespace UtilityLibrary
{
	/// <summary>
	/// 数値の書式化方法を制御する 0 個以上のフラグからなるビットフィールドを指定します。
	/// </summary>
	[Flags]
	public enum AppendNumberOptions
	{
		/// <summary>
		/// Powers of two so options combine with bitwise OR.
		/// </summary>
		None = 0, PositiveSign = 1, NumberGroup = 2,
	}
}
