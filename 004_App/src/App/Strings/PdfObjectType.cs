/*
 * Kind values for PdfObject, numbered in declaration order from Integer = 0 to Stream = 10.
 */
using System;

namespace App.Strings
{
	internal enum PdfObjectType
	{
		Integer,
		Float,
		String,
		Boolean,
		Name,
		Null,
		Object,
		Reference,
		Dictonary,
		Array,
		Stream
	}
}
