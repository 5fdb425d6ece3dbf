using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// The handler of Clipping.FindCullAndClipWorldRect that Register redirects.
    /// </summary>
    unsafe partial class UnityEngine_UI_Clipping_Binding
    {
        static ILRuntime.Runtime.Stack.StackObject* FindCullAndClipWorldRect_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // A static call with two slots, the list and then the by-ref bool. Both are popped and
            // the Rect is pushed in the list's place.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            // The bool slot holds a reference to the caller's variable: its value is read through
            // it now, and the result written back through it after the call.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            ILRuntime.Runtime.Stack.StackObject* ptr_of_validRect = ILRuntime.Runtime.Intepreter.ILIntepreter.ResolveReference(ptr_of_this_method);
            System.Boolean @validRect = ptr_of_validRect->Value == 1;

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            System.Collections.Generic.List<global::UnityEngine.UI.RectMask2D> @rectMaskParents = (System.Collections.Generic.List<global::UnityEngine.UI.RectMask2D>)typeof(System.Collections.Generic.List<global::UnityEngine.UI.RectMask2D>).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = global::UnityEngine.UI.Clipping.FindCullAndClipWorldRect(@rectMaskParents, out @validRect);

            ptr_of_validRect->ObjectType = ILRuntime.Runtime.Stack.ObjectTypes.Integer;
            ptr_of_validRect->Value = @validRect ? 1 : 0;
            __intp.Free(ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1));

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
