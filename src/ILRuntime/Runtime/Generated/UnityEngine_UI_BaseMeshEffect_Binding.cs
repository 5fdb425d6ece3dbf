/*
 * Lets interpreted script code call the two ModifyMesh overloads of BaseMeshEffect directly
 * instead of through reflection. Register finds each overload by its exact parameter type, maps it
 * to a static wrapper, and adds an array factory for the type. Each wrapper reads its argument and
 * then the target instance off the interpreter stack, freeing each slot after reading it. It then
 * makes the native call and returns the stack position where the instance sat, because neither
 * overload returns a value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    class UnityEngine_UI_BaseMeshEffect_Binding
    {
        public UnityEngine_UI_BaseMeshEffect_Binding() { }
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits lookup to members declared on BaseMeshEffect itself, and the
            // exact argument arrays below choose one overload by its parameter list.
            BindingFlags flag = (BindingFlags)(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            MethodBase method;
            System.Type[] args;
            Type type = typeof(global::UnityEngine.UI.BaseMeshEffect);
            args = new System.Type[] { typeof(global::UnityEngine.Mesh) };
            method = type.GetMethod("ModifyMesh", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ModifyMesh_0);
            args = new System.Type[] { typeof(global::UnityEngine.UI.VertexHelper) };
            method = type.GetMethod("ModifyMesh", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ModifyMesh_1);
            // Lets the interpreter build a native BaseMeshEffect array of length s when script
            // code allocates one.
            app.RegisterCLRCreateArrayInstance(type, s => new global::UnityEngine.UI.BaseMeshEffect[s]);
        }


        static unsafe ILRuntime.Runtime.Stack.StackObject* ModifyMesh_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // The instance and one argument take two slots, so returning the instance's slot pops
            // both; nothing is pushed because the call is void.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            // Arguments sit above the instance, so the last argument, one slot below the top, is
            // read first.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.Mesh @mesh = (global::UnityEngine.Mesh)typeof(global::UnityEngine.Mesh).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            // CheckCLRTypes converts the raw stack value to the native type before the cast.
            global::UnityEngine.UI.BaseMeshEffect instance_of_this_method = (global::UnityEngine.UI.BaseMeshEffect)typeof(global::UnityEngine.UI.BaseMeshEffect).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.ModifyMesh(@mesh);

            return __ret;
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* ModifyMesh_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.UI.VertexHelper verts = (global::UnityEngine.UI.VertexHelper)typeof(global::UnityEngine.UI.VertexHelper).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            global::UnityEngine.UI.BaseMeshEffect instance_of_this_method = (global::UnityEngine.UI.BaseMeshEffect)typeof(global::UnityEngine.UI.BaseMeshEffect).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            // Same stack layout as ModifyMesh_0; only the argument type differs, and that type
            // selects the VertexHelper overload.
            instance_of_this_method.ModifyMesh(verts);

            return __ret;
        }



    }
}
