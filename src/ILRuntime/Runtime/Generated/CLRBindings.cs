namespace ILRuntime.Runtime.Generated
{
    public class CLRBindings
    {
        /// <summary>
        /// Registers the redirections and array makers of every binding class with the domain.
        /// </summary>
        public static void Initialize(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            UnityEngine_UI_Button_Binding.Register(app);
            UnityEngine_UI_LayoutElement_Binding.Register(app);
            UnityEngine_UI_BaseMeshEffect_Binding.Register(app);
            UnityEngine_UI_ClipperRegistry_Binding.Register(app);
            UnityEngine_UI_Clipping_Binding.Register(app);
        }
    }
}
