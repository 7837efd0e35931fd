/*
 * Holds eighteen strings in read-only static fields. Each field is filled once from its own
 * StringTable call when the type's static fields are initialized, so every later read returns the
 * same value without calling StringTable again.
 */
namespace RawInternal
{
	/// <summary>
	/// Because the class is static and has no static constructor, the field initializers run in
	/// textual order, StartupString01 through StartupString18, at or before the first field access.
	/// An exception from any StringTable call surfaces as TypeInitializationException, and the type
	/// then stays unusable for the rest of the application domain.
	/// </summary>
	internal static class StartupStringTable
	{
		internal static readonly string StartupString01 = StringTable.ө();
		internal static readonly string StartupString02 = StringTable.DecodeStringAt3648Len48();
		internal static readonly string StartupString03 = StringTable.DecodeStringAt4374Len50();
		internal static readonly string StartupString04 = StringTable.DecodeStringAt2626Len34();
		internal static readonly string StartupString05 = StringTable.DecodeStringAt4644Len50();
		internal static readonly string StartupString06 = StringTable.DecodeStringAt780Len58();
		internal static readonly string StartupString07 = StringTable.DecodeStringAt3854Len54();
		internal static readonly string StartupString08 = StringTable.DecodeStringAt3342Len78();
		internal static readonly string StartupString09 = StringTable.DecodeStringAt2114Len100();
		internal static readonly string StartupString10 = StringTable.DecodeStringAt1018Len78();
		internal static readonly string StartupString11 = StringTable.DecodeStringAt4840Len50();
		internal static readonly string StartupString12 = StringTable.DecodeStringAt838Len48();
		internal static readonly string StartupString13 = StringTable.DecodeStringAt4032Len48();
		internal static readonly string StartupString14 = StringTable.DecodeStringAt4950Len48();
		internal static readonly string StartupString15 = StringTable.DecodeStringAt3098Len46();
		internal static readonly string StartupString16 = StringTable.DecodeStringAt2066Len48();
		internal static readonly string StartupString17 = StringTable.DecodeStringAt1542Len50();
		internal static readonly string StartupString18 = StringTable.DecodeStringAt960Len58();
	}
}
