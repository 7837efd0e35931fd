/*
 * Acts as a reflection proxy for an object in another assembly, holding the assembly reference and
 * constructor arguments until first use. The remote type is resolved lazily through
 * AssemblyReference.jdc. The instance is created lazily with Activator from the stored arguments,
 * or left null when the type has no public constructor. Property access is expressed as method
 * calls on names built from StringTable format strings. InvokeMethod finds the method by the
 * runtime types of the arguments, converts the arguments, invokes it and wraps the result.
 */
using System;
using System.Reflection;

namespace App.Text
{
	internal class RemoteObject
	{
		/// <summary>
		/// Kept apart from instance because a null instance is a valid, settled state for a type
		/// without public constructors.
		/// </summary>
		private bool isInstanceSet;

		private object instance;

		private System.Type remoteType;

		private object[] constructorArgs;

		private AssemblyReference assemblyReference;

		internal RemoteObject(AssemblyReference identity, params object[] ctorArgs)
		{
			this.assemblyReference = identity;
			this.constructorArgs = ctorArgs;
		}

		internal AssemblyReference GetAssembly()
		{
			return this.assemblyReference;
		}

		internal void SetProperty<T>(string name, T arg)
		{
			this.InvokeMethod<T>(System.String.Format(StringTable.ΐθ(), name), new object[]{arg});
		}

		internal T GetProperty<T>(string name)
		{
			return this.InvokeMethod<T>(System.String.Format(StringTable.ΐη(), name), new object[]{});
		}

		internal T InvokeMethod<T>(string name, params object[] args)
		{
			System.Reflection.MethodInfo methodInfo = this.FindMethod(name, this.GetArgumentTypes(args));
			if (methodInfo == null)
				throw new System.TypeLoadException(System.String.Format(StringTable.ΐζ(), name, this.GetAssembly().jdb()));

			// A null instance from GetInstance makes Invoke call the method as static.
			object result = methodInfo.Invoke(this.GetInstance(), ConvertArguments(args));

			// A null result gives default(T), so a value-type property returns 0 or false rather
			// than throwing.
			if (result == null)
				return default(T);
			else
			{
				result = WrapResult(typeof(T), result);
				return (T)result;
			}
		}

		private System.Type GetRemoteType()
		{
			if (this.remoteType == null)
			{
				// Double-checked locking on this lets concurrent callers resolve the type only
				// once.
				lock (this)
				{
					if (this.remoteType == null)
						this.remoteType = this.assemblyReference.jdc();
				}
			}

			return this.remoteType;
		}

		private void SetInstance(object instance)
		{
			// The instance can be attached only once, either by GetInstance or by WrapResult on a
			// fresh wrapper.
			if (this.isInstanceSet)
				throw new System.InvalidOperationException();

			this.instance = instance;
			this.isInstanceSet = true;
		}

		private object GetInstance()
		{
			if (!this.isInstanceSet)
			{
				lock (this)
				{
					if (!this.isInstanceSet)
					{
						System.Type localType = this.GetRemoteType();
						// GetConstructors lists only public instance constructors, so a type
						// without one is used through static calls with a null instance.
						if (localType.GetConstructors().Length > 0)
							this.SetInstance(System.Activator.CreateInstance(localType, this.constructorArgs));
						else
							this.SetInstance(null);
					}
				}
			}

			return this.instance;
		}

		private System.Reflection.MethodInfo FindMethod(string methodName, System.Type[] args)
		{
			System.Type t = this.GetRemoteType();
			return t.GetMethod(methodName, args);
		}

		private System.Type[] GetArgumentTypes(object[] args)
		{
			System.Type[] argTypes = new System.Type[args.Length];
			System.Type localType = this.GetRemoteType();

			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] != null)
				{
					// A NamedValue's type is looked up by name in the remote assembly so it
					// matches the remote signature. A RemoteObject's type comes from its
					// underlying instance, which creates that instance if needed.
					if (args[i] is NamedValue)
						argTypes[i] = localType.Assembly.GetType(((NamedValue)args[i]).KeyName());
					else if (args[i] is RemoteObject)
						argTypes[i] = ((RemoteObject)args[i]).GetInstance().GetType();
					else
						argTypes[i] = args[i].GetType();
				}
			}

			return argTypes;
		}

		private object[] ConvertArguments(params object[] args)
		{
			object[] castArgs = new object[args.Length];
			System.Type localType = this.GetRemoteType();

			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] != null)
				{
					if (args[i] is NamedValue)
					{
						System.Type argType = localType.Assembly.GetType(((NamedValue)args[i]).KeyName());
						object arg = ((NamedValue)args[i]).ObjectValue();
						// Arrays are rebuilt element by element, and each element goes through
						// ConvertArguments as a one-item call, so RemoteObject elements become
						// remote instances inside an array of the remote element type.
						if (argType.IsArray)
						{
							System.Array inArray = (System.Array)arg;
							System.Array outArray = System.Array.CreateInstance(argType.GetElementType(), inArray.GetLength(0));
							for (int j = 0; j < inArray.GetLength(0); j++)
								outArray.SetValue(ConvertArguments(inArray.GetValue(j))[0], j);
							castArgs[i] = outArray;
						}
						else
							castArgs[i] = arg;
					}
					else if (args[i] is RemoteObject)
						castArgs[i] = ((RemoteObject)args[i]).GetInstance();
					else
						castArgs[i] = args[i];
				}
			}

			return castArgs;
		}

		private static object WrapResult(System.Type type, object arg)
		{
			// A wrapper is made through the non-public parameterless constructor and given the raw
			// result. For arrays whose runtime type differs from T, a rank-1 copy is built with
			// each element wrapped the same way, for example remote components into a
			// ComponentObject[].
			if (type.IsSubclassOf(typeof(RemoteObject)))
			{
				RemoteObject wrapper = (RemoteObject)System.Activator.CreateInstance(type, true);
				wrapper.SetInstance(arg);
				return wrapper;
			}
			else if (type.IsArray)
			{
				if (arg.GetType() != type)
				{
					System.Array inArray = (System.Array)arg;
					System.Array outArray = System.Array.CreateInstance(type.GetElementType(), inArray.GetLength(0));
					for (int i = 0; i < outArray.GetLength(0); i++)
						outArray.SetValue(WrapResult(type.GetElementType(), inArray.GetValue(i)), i);
					return outArray;
				}
				else
					return arg;
			}
			else
				return arg;
		}
	}
}
