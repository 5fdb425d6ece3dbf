/*
 * Lets interpreted ILRuntime code read a Unity UI Button's onClick event through a native
 * redirection instead of reflective invocation. Register finds the parameterless get_onClick
 * getter and binds it to get_onClick_0, which takes the button off the interpreter stack, reads
 * onClick, and pushes the event back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class UnityEngine_UI_Button_Binding
    {
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate redirectionDelegate;
        public UnityEngine_UI_Button_Binding()
        {
        }
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly skips inherited methods, so only the getter declared on Button itself
            // is matched.
            foreach (var i in typeof(UnityEngine.UI.Button).GetMethods(System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
            {
                if (i.Name == "get_onClick" && i.GetParameters().Length == 0)
                    app.RegisterCLRMethodRedirection(i, get_onClick_0);
            }
        }

        static StackObject* get_onClick_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain domain = __intp.AppDomain;
            StackObject* thisPointer;
            // The getter consumes one argument and returns one value, so the result reuses the
            // slot that held the button.
            StackObject* returnPointer = ILIntepreter.Minus(__esp, 1);

            thisPointer = ILIntepreter.Minus(__esp, 1);
            UnityEngine.UI.Button button = (UnityEngine.UI.Button)typeof(UnityEngine.UI.Button).CheckCLRTypes(StackObject.ToObject(thisPointer, domain, __mStack));
            // The slot is freed before the push so the return value can overwrite it.
            __intp.Free(thisPointer);

            UnityEngine.UI.Button.ButtonClickedEvent clickEvent = button.onClick;
            object clickEventObject = clickEvent;
            // Adaptor-wrapped objects push their interpreted instance, so script code sees its own
            // object.
            if (clickEventObject is CrossBindingAdaptorType)
            {
                return ILIntepreter.PushObject(returnPointer, __mStack, ((CrossBindingAdaptorType)clickEventObject).ILInstance, false);
            }
            return ILIntepreter.PushObject(returnPointer, __mStack, clickEvent, false);
        }
    }
}
