using System;
using System.Reflection;
using System.Collections.Generic;

namespace NETCommon
{
    /// <summary>
    /// The Reflection class exposes Reflection capabilities for easy 
    /// dynamic member access, and method invocation, on obejcts.
    /// </summary>
    public class Reflection
    {
        private object instance;
        private Type type;

        /// <summary>
        /// A constructor to create a Reflection object that deals
        /// with an object instance
        /// </summary>
        /// <param name="instance">The object to perform Reflection on</param>
        public Reflection(object instance)
        {
            this.instance = instance;
            // A null instance throws NullReferenceException here.
            this.type = instance.GetType();
        }
        /// <summary>
        /// An indexor that allows Getting and Setting property values.
        /// </summary>
        /// <param name="name">The name of the property</param>
        /// <returns></returns>
        public object this[string name]
        {
            get
            {
                // Name matching ignores case, and non-public properties can be read as well.
                return type.InvokeMember(name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, instance, new object[] { });
            }
            set
            {
                // This lookup ignores case, as does the set below.
                PropertyInfo pInfo = type.GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                object passedIn = value;
                
                //Format the value to it's respective type
                if (pInfo.PropertyType == typeof(int))
                {
                    // Only int and bool targets are converted; other types must be passed in their
                    // exact type or InvokeMember fails.
                    passedIn = Convert.ToInt32(passedIn);
                }
                else if (pInfo.PropertyType == typeof(bool))
                {
                    passedIn = Convert.ToBoolean(passedIn);
                }

                type.InvokeMember(name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty, null, instance, new object[] { passedIn });
            }
        }
        /// <summary>
        /// Invokes a method on the class with arguments
        /// </summary>
        /// <param name="method">The name of the method to invoke</param>
        /// <param name="pars">Parameters to pass into the method</param>
        /// <returns>Returns the value returned by the method (if there is one)</returns>
        public object CallMethod(string method, params object[] pars)
        {
            // Unlike the indexer, this is case sensitive and reaches only public methods.
            return type.InvokeMember(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, instance, pars);
        }
        /// <summary>
        /// Enumerates the property names on an object
        /// </summary>
        /// <returns>Returns a string array of property names for the control</returns>
        public string[] EnumPropertyNames()
        {
            List<string> ret = new List<string>();
            foreach (PropertyInfo pInfo in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Only int, string and bool properties are listed, matching the types the
                // indexer's setter can convert.
                if (pInfo.PropertyType == typeof(int) || pInfo.PropertyType == typeof(string) || pInfo.PropertyType == typeof(bool))
                {
                    ret.Add(pInfo.Name);
                }
            }

            return ret.ToArray();
        }
    }
}
