/*
 * Lets interpreted hotfix code read and write the ignoreLayout, min, preferred and flexible sizes
 * and layoutPriority properties of a native LayoutElement. Each handler takes the interpreter, the
 * current stack top and the managed-object list, pops its arguments, uses the real property and
 * returns the new stack top. Getters take one slot, the instance, and leave one. Setters take two,
 * the instance and then the value, and leave none. The bool and the int travel as integers, while
 * the float sizes travel as the raw bits of a float in the integer field.
 */
using System.Collections.Generic;

using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// The handlers of LayoutElement's properties that Register redirects.
    /// </summary>
    unsafe partial class UnityEngine_UI_LayoutElement_Binding
    {
        /// <summary>
        /// Reads ignoreLayout for an interpreted call. The instance slot is turned back into its
        /// object through the managed list, cast, and replaced by the bool. Trace: with __esp at
        /// slot 10, the instance sits in 9, __ret is 9, true is written there as 1, and slot 10 is
        /// returned, the same height as before.
        /// </summary>
        static StackObject* get_ignoreLayout_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The instance is the only slot: it is popped and the value pushed in its place, so the
            // stack keeps its height and the interpreter resumes after the value.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // ToObject rebuilds the object from the slot and __mStack. The explicit cast then
            // demands a LayoutElement, so any other type throws InvalidCastException, and an
            // instance that comes back null throws NullReferenceException at the property read.
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The object is already held in a local, so the slot is released before the property
            // is touched.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.ignoreLayout;

            // Integer slots hold a bool as 1 or 0, and int as it is. Float slots hold the float's bits.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Writes ignoreLayout from interpreted code. With __esp at slot 10, the bool is in 9 and
        /// the instance in 8. Both are read and freed from the top down, and slot 8 is returned, so
        /// the stack ends two slots lower.
        /// </summary>
        static StackObject* set_ignoreLayout_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The value is on top at esp minus 1 and the instance below it. Both are popped and
            // nothing is pushed.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Only exactly 1 counts as true. A slot holding 0, 2 or any other integer is read as
            // false.
            System.Boolean @value = ptr_of_this_method->Value == 1;
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.ignoreLayout = @value;

            return __ret;
        }

        /// <summary>
        /// Same pop-one, push-one shape as the bool getter. Here the float result is copied bit for
        /// bit into the integer Value field, and the slot is tagged Float. Example: a minWidth of
        /// 1.5 is written as the bits 0x3FC00000, which is 1069547520 when viewed as an int.
        /// </summary>
        static StackObject* get_minWidth_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.minWidth;

            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// The value slot is reinterpreted as float bits, not converted. An integer slot holding 1
        /// would be read as a tiny float of about 1.4e-45, not as 1.0, so the caller must push a
        /// float.
        /// </summary>
        static StackObject* set_minWidth_5(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Single @value = *(float*)&ptr_of_this_method->Value;
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // The instance lies two slots down, below the value, because it was pushed first.
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.minWidth = @value;

            return __ret;
        }

        /// <summary>
        /// Same as get_minWidth except for the property read. Every getter here returns __ret + 1
        /// and every setter returns __ret, so a handler changed to leave another count of slots
        /// would shift the interpreter's stack.
        /// </summary>
        static StackObject* get_minHeight_6(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.minHeight;

            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Same as set_minWidth except for the property written. Both slots are freed before the
        /// assignment, so the two locals are the only inputs it uses.
        /// </summary>
        static StackObject* set_minHeight_7(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Single @value = *(float*)&ptr_of_this_method->Value;
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.minHeight = @value;

            return __ret;
        }

        /// <summary>
        /// Pushes the stored preferredWidth as float bits, e.g. 200 as 0x43480000. The value -1,
        /// which Unity uses for an unset size, passes through unchanged as 0xBF800000.
        /// </summary>
        static StackObject* get_preferredWidth_8(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.preferredWidth;

            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// No range check is made. Whatever float the script pushes, including -1 or any negative,
        /// goes straight to the component.
        /// </summary>
        static StackObject* set_preferredWidth_9(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Single @value = *(float*)&ptr_of_this_method->Value;
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.preferredWidth = @value;

            return __ret;
        }

        /// <summary>
        /// Same as get_preferredWidth for the height. The result reuses the instance's slot, which
        /// was freed just before, so no extra stack room is needed.
        /// </summary>
        static StackObject* get_preferredHeight_10(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.preferredHeight;

            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Same as set_preferredWidth for the height. The float is read from the top slot before
        /// the instance, the reverse of the order the script pushed them.
        /// </summary>
        static StackObject* set_preferredHeight_11(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Single @value = *(float*)&ptr_of_this_method->Value;
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.preferredHeight = @value;

            return __ret;
        }

        /// <summary>
        /// Flexible sizes are relative amounts, passed as float bits like the fixed sizes. For
        /// example, a value of 1 goes out as 0x3F800000.
        /// </summary>
        static StackObject* get_flexibleWidth_12(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.flexibleWidth;

            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Same two-slot pop as the other float setters. The bits are taken as they lie, with no
        /// check of the slot's tag.
        /// </summary>
        static StackObject* set_flexibleWidth_13(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Single @value = *(float*)&ptr_of_this_method->Value;
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.flexibleWidth = @value;

            return __ret;
        }

        /// <summary>
        /// Same as get_flexibleWidth for the height, leaving one Float slot where the instance was.
        /// </summary>
        static StackObject* get_flexibleHeight_14(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.flexibleHeight;

            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Same as set_flexibleWidth for the height. The stack ends two slots lower, with no result
        /// pushed.
        /// </summary>
        static StackObject* set_flexibleHeight_15(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Single @value = *(float*)&ptr_of_this_method->Value;
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.flexibleHeight = @value;

            return __ret;
        }

        /// <summary>
        /// Unlike the float getters, there is no bit copy. With the Integer tag, the int lands in
        /// Value directly, so a priority of 5 or -3 is pushed as 5 or -3.
        /// </summary>
        static StackObject* get_layoutPriority_16(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.layoutPriority;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Reads the int straight from Value with no tag check. A slot the script filled as a float
        /// would be taken by its bit pattern, so 1.5 would become 1069547520.
        /// </summary>
        static StackObject* set_layoutPriority_17(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Int32 @value = ptr_of_this_method->Value;
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.layoutPriority = @value;

            return __ret;
        }
    }
}
