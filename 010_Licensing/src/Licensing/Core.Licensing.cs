/*
 * Declares an internal holder class exposing one public mutable integer field.
 */
using System.Runtime.CompilerServices;

namespace Licensing;

internal class SettingsHolder { public int Value; }
