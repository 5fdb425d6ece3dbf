/*
 * Exposes ClipperRegistry to interpreted code: the static instance getter, the instance method
 * Cull, and the static Register and Unregister methods that take an IClipper. Register binds each
 * one to a wrapper by name and exact parameter list, then adds an array factory. Each wrapper pops
 * what the call consumes, freeing every slot after it is read, and returns the new stack top. Only
 * the getter pushes a result. It takes no slots, while each of the others consumes one: the
 * receiver for Cull and the clipper for Register and Unregister.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;

namespace ILRuntime.Runtime.Generated
{
    class UnityEngine_UI_ClipperRegistry_Binding
    {
        public UnityEngine_UI_ClipperRegistry_Binding() { }
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Static and Instance are both included because this one flag set is used to find both
            // static members and the instance method Cull.
            BindingFlags flag = (BindingFlags)(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            MethodBase method;
            System.Type[] args;
            Type type = typeof(global::UnityEngine.UI.ClipperRegistry);
            args = new System.Type[] { };
            // get_instance is the compiler-generated name of the static instance property's
            // getter, so the property is bound like an ordinary method.
            method = type.GetMethod("get_instance", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_instance_0);
            args = new System.Type[] { };
            method = type.GetMethod("Cull", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Cull_1);
            args = new System.Type[] { typeof(global::UnityEngine.UI.IClipper) };
            method = type.GetMethod("Register", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Register_2);
            args = new System.Type[] { typeof(global::UnityEngine.UI.IClipper) };
            method = type.GetMethod("Unregister", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Unregister_3);
            // Lets the interpreter create a native ClipperRegistry array of length s.
            app.RegisterCLRCreateArrayInstance(type, s => new global::UnityEngine.UI.ClipperRegistry[s]);
        }


        static unsafe ILRuntime.Runtime.Stack.StackObject* get_instance_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Nothing is taken from the stack, so the result is written at the current top (offset
            // zero).
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 0);

            var result_of_this_method = global::UnityEngine.UI.ClipperRegistry.instance;
            object obj_result_of_this_method = result_of_this_method;
            // An adaptor wraps a script object for native code; pushing its ILInstance gives the
            // interpreter the script's own object rather than the wrapper.
            if (obj_result_of_this_method is CrossBindingAdaptorType)
            {
                return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)obj_result_of_this_method).ILInstance);
            }
            // PushObject stores the value at __ret and returns the slot after it, which becomes
            // the caller's new stack top.
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* Cull_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // Cull takes only its receiver, one slot, which is popped on return; nothing is pushed
            // since Cull is void.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.UI.ClipperRegistry instance_of_this_method = (global::UnityEngine.UI.ClipperRegistry)typeof(global::UnityEngine.UI.ClipperRegistry).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.Cull();

            return __ret;
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* Register_2(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // Register is static, so the single slot holds the clipper argument rather than an
            // instance.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // The stack value is converted to IClipper before the native registry receives it.
            global::UnityEngine.UI.IClipper c = (global::UnityEngine.UI.IClipper)typeof(global::UnityEngine.UI.IClipper).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            global::UnityEngine.UI.ClipperRegistry.Register(c);

            return __ret;
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* Unregister_3(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // Mirrors Register_2, with the one argument passed to the static Unregister instead.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.UI.IClipper c = (global::UnityEngine.UI.IClipper)typeof(global::UnityEngine.UI.IClipper).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            global::UnityEngine.UI.ClipperRegistry.Unregister(c);

            return __ret;
        }



    }
}
