using System;

/// <summary>
/// Small helpers of the monster book screens.
/// </summary>
public static class MonsterBookExtension
{
	public static class Methods
	{
		/// <summary>
		/// A size the book has no layout for is shown as a small monster.
		/// </summary>
		public static Monster.SizeType Fix(Monster.SizeType size)
		{
			return Enum.IsDefined(typeof(Monster.SizeType), size) ? size : Monster.SizeType.Small;
		}

		/// <summary>
		/// The message text with args put in its {0}, {1}... places.
		/// </summary>
		public static string GetMessage(Message.Common_msg id, params object[] args)
		{
			string message = Singleton<MessageManager>.I.GetMessage(id);
			return args == null || args.Length == 0 ? message : string.Format(message, args);
		}

		public static bool ToBool(int value)
		{
			return value != 0;
		}

		/// <summary>
		/// Parses text as an integer, or returns defaultValue when it is not one.
		/// </summary>
		public static int Atoi(string text, int defaultValue)
		{
			int value;
			return int.TryParse(text, out value) ? value : defaultValue;
		}

		public static bool IsDefined<T>(T value) where T : struct
		{
			return Enum.IsDefined(typeof(T), value);
		}
	}
}
