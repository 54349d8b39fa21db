using System;
using System.Reflection;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests
{
    /// <summary>Reads the editor's private fields (its controls and menus), as the tests reach them.</summary>
    internal static class PrivateMembers
    {
        /// <summary>The private field of that name, declared by the object's class or one of its bases.</summary>
        public static T Field<T>(object target, string name)
        {
            // GetField with NonPublic never returns a base class's private fields, so each type up
            // the chain is asked in turn, nearest first.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                if (f != null)
                    return (T)f.GetValue(target);
            }
            throw new MissingFieldException(name);
        }
    }
}
