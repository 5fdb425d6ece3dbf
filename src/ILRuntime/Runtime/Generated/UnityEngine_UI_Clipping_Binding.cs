/*
 * Binds the static FindCullAndClipWorldRect of Clipping to the wrapper FindCullAndClipWorldRect_0,
 * so interpreted code calls it through a redirection rather than reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ILRuntime.Runtime.Generated
{
    partial class UnityEngine_UI_Clipping_Binding
    {
        public UnityEngine_UI_Clipping_Binding() { }
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = (BindingFlags)(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            MethodBase method;
            System.Type[] args;
            Type type = typeof(global::UnityEngine.UI.Clipping);
            // The second parameter is a by-ref bool, so MakeByRefType is needed for GetMethod to
            // match this overload's signature.
            args = new System.Type[] { typeof(System.Collections.Generic.List<global::UnityEngine.UI.RectMask2D>), typeof(System.Boolean).MakeByRefType() };
            method = type.GetMethod("FindCullAndClipWorldRect", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, FindCullAndClipWorldRect_0);
        }

    }
}
