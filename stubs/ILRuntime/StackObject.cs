// Stand-in for ILRuntime (not the real library): one slot of the interpreter's stack.
using System.Collections.Generic;

namespace ILRuntime.Runtime.Stack
{
    public enum ObjectTypes
    {
        Null,
        Integer,
        Float,
        Object,
        StackObjectReference,
    }

    /// <summary>
    /// Integer: Value. Float: the float's bits in Value. Object: Value indexes the managed stack.
    /// StackObjectReference: the referred slot's address in Value and ValueLow.
    /// </summary>
    public unsafe struct StackObject
    {
        public ObjectTypes ObjectType;
        public int Value;
        public int ValueLow;

        public static object ToObject(StackObject* esp, ILRuntime.Runtime.Enviorment.AppDomain appdomain, IList<object> mStack)
        {
            switch (esp->ObjectType)
            {
                case ObjectTypes.Integer:
                    return esp->Value;
                case ObjectTypes.Float:
                    return *(float*)&esp->Value;
                case ObjectTypes.Object:
                    return mStack[esp->Value];
                case ObjectTypes.StackObjectReference:
                    return ToObject(*(StackObject**)&esp->Value, appdomain, mStack);
                default:
                    return null;
            }
        }
    }
}
