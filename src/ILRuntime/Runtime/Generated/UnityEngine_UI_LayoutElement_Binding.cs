/*
 * Connects interpreted scripts to the CLR type UnityEngine.UI.LayoutElement under ILRuntime.
 * Register uses reflection to find each property accessor and layout method by name and exact
 * parameter list, maps it to a static handler, then registers an array factory for the type. At
 * run time the interpreter calls a handler with its current stack pointer. The handlers shown read
 * the target instance from the top slot, free that slot, invoke the real method and return the new
 * stack top.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class UnityEngine_UI_LayoutElement_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits every lookup to members declared on LayoutElement itself, so an
            // inherited member with the same name is not matched; including both Instance and
            // Static lets one flag set serve all lookups.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::UnityEngine.UI.LayoutElement);
            // An empty type array selects the parameterless overload; the setters below pass their
            // value type (Boolean, Single or Int32) so that exact signature is chosen.
            method = type.GetMethod("get_ignoreLayout", flag, null, args = new Type[]{}, null);
            app.RegisterCLRMethodRedirection(method, get_ignoreLayout_0);
            method = type.GetMethod("set_ignoreLayout", flag, null, args = new Type[]{typeof(System.Boolean)}, null);
            app.RegisterCLRMethodRedirection(method, set_ignoreLayout_1);
            method = type.GetMethod("CalculateLayoutInputHorizontal", flag, null, args = new Type[]{}, null);
            app.RegisterCLRMethodRedirection(method, CalculateLayoutInputHorizontal_2);
            method = type.GetMethod("CalculateLayoutInputVertical", flag, null, args = new Type[]{}, null);
            app.RegisterCLRMethodRedirection(method, CalculateLayoutInputVertical_3);
            method = type.GetMethod("get_minWidth", flag, null, args = new Type[]{}, null);
            app.RegisterCLRMethodRedirection(method, get_minWidth_4);
            method = type.GetMethod("set_minWidth", flag, null, args = new Type[]{typeof(System.Single)}, null);
            app.RegisterCLRMethodRedirection(method, set_minWidth_5);
            method = type.GetMethod("get_minHeight", flag, null, args = new Type[]{}, null);
            app.RegisterCLRMethodRedirection(method, get_minHeight_6);
            method = type.GetMethod("set_minHeight", flag, null, args = new Type[]{typeof(System.Single)}, null);
            app.RegisterCLRMethodRedirection(method, set_minHeight_7);
            method = type.GetMethod("get_preferredWidth", flag, null, args = new Type[]{}, null);
            app.RegisterCLRMethodRedirection(method, get_preferredWidth_8);
            method = type.GetMethod("set_preferredWidth", flag, null, args = new Type[]{typeof(System.Single)}, null);
            app.RegisterCLRMethodRedirection(method, set_preferredWidth_9);
            method = type.GetMethod("get_preferredHeight", flag, null, args = new Type[]{}, null);
            app.RegisterCLRMethodRedirection(method, get_preferredHeight_10);
            method = type.GetMethod("set_preferredHeight", flag, null, args = new Type[]{typeof(System.Single)}, null);
            app.RegisterCLRMethodRedirection(method, set_preferredHeight_11);
            method = type.GetMethod("get_flexibleWidth", flag, null, args = new Type[]{}, null);
            app.RegisterCLRMethodRedirection(method, get_flexibleWidth_12);
            method = type.GetMethod("set_flexibleWidth", flag, null, args = new Type[]{typeof(System.Single)}, null);
            app.RegisterCLRMethodRedirection(method, set_flexibleWidth_13);
            method = type.GetMethod("get_flexibleHeight", flag, null, args = new Type[]{}, null);
            app.RegisterCLRMethodRedirection(method, get_flexibleHeight_14);
            method = type.GetMethod("set_flexibleHeight", flag, null, args = new Type[]{typeof(System.Single)}, null);
            app.RegisterCLRMethodRedirection(method, set_flexibleHeight_15);
            method = type.GetMethod("get_layoutPriority", flag, null, args = new Type[]{}, null);
            app.RegisterCLRMethodRedirection(method, get_layoutPriority_16);
            method = type.GetMethod("set_layoutPriority", flag, null, args = new Type[]{typeof(System.Int32)}, null);
            app.RegisterCLRMethodRedirection(method, set_layoutPriority_17);


            // The factory receives the requested length s and returns a typed array, e.g. s = 4
            // gives a LayoutElement[4], so arrays created in scripts have the real element type.
            app.RegisterCLRCreateArrayInstance(type, s => new global::UnityEngine.UI.LayoutElement[s]);
        }

        /// <summary>
        /// Handler for a parameterless void method: the only stack input is the instance, and
        /// nothing is pushed back as a result.
        /// </summary>
        static StackObject* CalculateLayoutInputHorizontal_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The result pointer is the instance slot one below __esp, so returning it pops
            // exactly one slot: with the instance in slot n and __esp at n+1, the stack top
            // becomes slot n.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The object is copied out of the slot into a local before the slot is freed; the cast
            // throws if the value is not a LayoutElement, while a null value passes the cast and
            // fails at the call below.
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The slot can be released before the call because the reference is already held in
            // instance_of_this_method.
            __intp.Free(ptr_of_this_method);

            // Runs the real horizontal layout calculation on the CLR object; any exception it
            // raises propagates out of this handler.
            instance_of_this_method.CalculateLayoutInputHorizontal();

            return __ret;
        }

        /// <summary>
        /// Mirrors the horizontal handler for the vertical axis, with the same single-slot stack
        /// layout and the same one-slot pop on return.
        /// </summary>
        static StackObject* CalculateLayoutInputVertical_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.UI.LayoutElement instance_of_this_method = (global::UnityEngine.UI.LayoutElement)typeof(global::UnityEngine.UI.LayoutElement).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.CalculateLayoutInputVertical();

            // No value is written to __ret, matching the void return of
            // CalculateLayoutInputVertical.
            return __ret;
        }
    }
}
