/*
 * A codec whose decoder and encoder classes are looked up by type name, at run time, in an
 * assembly resolved from the codec name, then created through Activator. If the assembly or a type
 * is not found, that type field stays null, which makes the matching CanCreate property false and
 * the factory method return null.
 */
using System;
using System.IO;
using System.Reflection;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Utils;

namespace ColorConversion
{
	internal abstract class ReflectedCodec : Codec
	{
		private string encoderTypeName;

		private string decoderTypeName;

		private Type encoderType;

		private Type decoderType;

		public override bool CanCreateDecoder
		{
			get
			{
				return this.decoderType != null;
			}
		}

		public override bool CanCreateEncoder
		{
			get
			{
				return this.encoderType != null;
			}
		}

		internal ReflectedCodec(string codecName, string decoderTypeName, string encoderTypeName, params string[] fileExtensions) : base(codecName, fileExtensions)
		{
			this.decoderTypeName = decoderTypeName;
			this.encoderTypeName = encoderTypeName;
			// Any exception during lookup is swallowed, so lookup errors never make construction
			// fail.
			try
			{
				Assembly assembly = AssemblyResolver.GetAssembly(codecName);
				if (assembly != null)
				{
					// A null or empty type name skips the lookup for that side.
					if (decoderTypeName != string.Empty && decoderTypeName != null)
					{
						this.decoderType = assembly.GetType(decoderTypeName);
					}
					if (encoderTypeName != string.Empty && encoderTypeName != null)
					{
						this.encoderType = assembly.GetType(encoderTypeName);
					}
				}
			}
			catch
			{
			}
		}

		public override DecoderBase CreateDecoder(Stream stream)
		{
			DecoderBase result;
			if (this.decoderType != null)
			{
				try
				{
					// The stream is the only constructor argument, so the decoder type needs a
					// constructor that accepts it.
					result = (DecoderBase)Activator.CreateInstance(this.decoderType, new object[]
					{
						stream
					});
				}
				catch (TargetInvocationException ex)
				{
					// Rethrows the decoder constructor's own exception instead of the reflection
					// wrapper, so callers see the underlying cause.
					if (ex.InnerException != null)
					{
						throw ex.InnerException;
					}
					throw;
				}
				return result;
			}
			return null;
		}

		public override EncoderBase CreateEncoder()
		{
			if (this.encoderType != null)
			{
				return (EncoderBase)Activator.CreateInstance(this.encoderType);
			}
			return null;
		}

		/// <summary>
		/// The parameterless factories need the resolved types to have public parameterless
		/// constructors.
		/// </summary>
		public override DecoderBase CreateDecoder()
		{
			if (this.decoderType != null)
			{
				return (DecoderBase)Activator.CreateInstance(this.decoderType);
			}
			return null;
		}

		public override string ToString()
		{
			return StringTable.GetCodecPrefix() + base.ToString();
		}
	}
}
