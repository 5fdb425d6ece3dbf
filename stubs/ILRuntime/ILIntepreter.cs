// Stand-in for ILRuntime (not the real library): the interpreter's stack as the CLR bindings see it.
using System;
using System.Collections.Generic;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.CLR.Method
{
    /// <summary>The interpreter's view of a CLR method (the bindings get it and do not read it)</summary>
    public class CLRMethod
    {
    }
}

namespace ILRuntime.CLR.Utils
{
    public static class Extensions
    {
        /// <summary>Turns a value read from a slot into the CLR type a binding wants (slot integers into bool and enums)</summary>
        public static object CheckCLRTypes(this Type type, object obj)
        {
            if (obj is int i && type != typeof(int) && type != typeof(object))
            {
                return type == typeof(bool) ? i != 0 : type.IsEnum ? Enum.ToObject(type, i) : Convert.ChangeType(i, type);
            }
            return obj;
        }
    }
}

namespace ILRuntime.Runtime.Intepreter
{
    /// <summary>
    /// Slots are StackObjects laid out upwards from the host's buffer; esp points one past the top. An Object slot's Value
    /// is an index into the managed stack ManagedStack (passed to the handlers as mStack).
    /// </summary>
    public unsafe class ILIntepreter
    {
        public ILRuntime.Runtime.Enviorment.AppDomain AppDomain { get; }
        public List<object> ManagedStack { get; } = new List<object>();

        public ILIntepreter(ILRuntime.Runtime.Enviorment.AppDomain domain)
        {
            AppDomain = domain;
        }

        public static StackObject* Minus(StackObject* a, int b)
        {
            return a - b;
        }

        /// <summary>
        /// Pushes obj at esp and returns the slot after it. isBox keeps a value boxed as an Object; without it int, bool and
        /// float go into the slot itself as Integer and Float
        /// </summary>
        public static StackObject* PushObject(StackObject* esp, IList<object> mStack, object obj, bool isBox = true)
        {
            esp->Value = 0;
            esp->ValueLow = 0;
            if (obj == null)
            {
                esp->ObjectType = ObjectTypes.Null;
            }
            else if (!isBox && (obj is int || obj is bool))
            {
                esp->ObjectType = ObjectTypes.Integer;
                esp->Value = obj is bool b ? (b ? 1 : 0) : (int)obj;
            }
            else if (!isBox && obj is float f)
            {
                esp->ObjectType = ObjectTypes.Float;
                *(float*)&esp->Value = f;
            }
            else
            {
                esp->ObjectType = ObjectTypes.Object;
                esp->Value = mStack.Count;
                mStack.Add(obj);
            }
            return esp + 1;
        }

        /// <summary>Pushes at esp a by-ref slot referring to target (the address in Value and ValueLow)</summary>
        public static StackObject* PushReference(StackObject* esp, StackObject* target)
        {
            esp->ObjectType = ObjectTypes.StackObjectReference;
            *(StackObject**)&esp->Value = target;
            return esp + 1;
        }

        /// <summary>The slot a by-ref slot refers to</summary>
        public static StackObject* ResolveReference(StackObject* esp)
        {
            return *(StackObject**)&esp->Value;
        }

        /// <summary>Empties a slot; an object on top of the managed stack is popped, one below it cleared</summary>
        public void Free(StackObject* esp)
        {
            if (esp->ObjectType == ObjectTypes.Object)
            {
                if (esp->Value == ManagedStack.Count - 1)
                {
                    ManagedStack.RemoveAt(esp->Value);
                }
                else
                {
                    ManagedStack[esp->Value] = null;
                }
            }
            esp->ObjectType = ObjectTypes.Null;
            esp->Value = 0;
            esp->ValueLow = 0;
        }
    }
}
