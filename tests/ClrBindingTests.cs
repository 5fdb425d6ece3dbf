/*
 * Checks the handlers that CLRBindings.Initialize puts in the domain's RedirectMap and
 * CreateArrayInstanceMap by calling them as the interpreter calls a redirected method. Arguments
 * are pushed on a stackalloc'd StackObject array and on the managed stack, the handler is run, and
 * the stack pointer it returns and its value are checked. Small subclasses count the calls that
 * reach overridden engine members. Each test ends with the managed stack empty, so no pushed
 * object is left behind.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Generated;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

public unsafe class ClrBindingTests : GameTest
{
    /// <summary>
    /// Horizontal adds 1 and vertical adds 10, so a total of 11 shows that each handler reached its
    /// own override exactly once.
    /// </summary>
    class Layout : LayoutElement
    {
        public int Calculated;
        public override void CalculateLayoutInputHorizontal() { Calculated++; }
        public override void CalculateLayoutInputVertical() { Calculated += 10; }
    }

    /// <summary>
    /// Counts the ModifyMesh calls that reach this override, whichever overload the handler was
    /// given.
    /// </summary>
    class Effect : BaseMeshEffect
    {
        public int Modified;
        public override void ModifyMesh(VertexHelper vh) { Modified++; }
    }

    /// <summary>
    /// Counts the clipping passes that ClipperRegistry.Cull makes on this clipper while it is
    /// registered.
    /// </summary>
    class Clipper : IClipper
    {
        public int Clipped;
        public void PerformClipping() { Clipped++; }
    }

    /// <summary>
    /// Each test gets its own domain and interpreter, so the bindings are registered afresh every
    /// time.
    /// </summary>
    readonly AppDomain app = new AppDomain();
    readonly ILIntepreter intp;

    public ClrBindingTests()
    {
        CLRBindings.Initialize(app);
        intp = new ILIntepreter(app);
    }

    /// <summary>
    /// Calls the registered handler as the interpreter would: arguments pushed, values unboxed; checks the stack it
    /// leaves (one slot for a result, none for void) and gives the result.
    /// </summary>
    object Call(Type type, string name, Type[] types, params object[] args)
    {
        MethodInfo method = type.GetMethod(name, types);
        // Four slots hold the arguments (two at most here); the handler writes any result back
        // into the first slot.
        StackObject* stack = stackalloc StackObject[4];
        StackObject* esp = stack;
        foreach (object arg in args)
        {
            // int, bool and float are pushed as plain slot values; every other argument is pushed
            // with the last flag set.
            esp = ILIntepreter.PushObject(esp, intp.ManagedStack, arg, !(arg is int || arg is bool || arg is float));
        }
        // The handler pops the arguments from esp and returns the new top: stack + 1 when it
        // pushed a result, stack for a void method.
        StackObject* ret = app.RedirectMap[method](intp, esp, intp.ManagedStack, null, false);
        bool hasResult = method.ReturnType != typeof(void);
        Assert.Equal(hasResult ? 1 : 0, ret - stack);
        // Free releases the managed-stack entry that a result object holds, which the empty-stack
        // checks in the tests depend on.
        object result = hasResult ? StackObject.ToObject(stack, app, intp.ManagedStack) : null;
        intp.Free(stack);
        return result;
    }

    [Fact]
    public void InitializeRegistersEveryRedirectionAndArrayMaker()
    {
        // There are 26 redirections in all; a null key would mean one was registered for a method
        // that reflection did not find.
        Assert.Equal(26, app.RedirectMap.Count);
        Assert.DoesNotContain(null, app.RedirectMap.Keys);
        foreach (Type type in new[] { typeof(LayoutElement), typeof(BaseMeshEffect), typeof(ClipperRegistry) })
        {
            // Each array maker, given a length of 3, must build an array of exactly its own type
            // and that length.
            Array array = app.CreateArrayInstanceMap[type](3);
            Assert.Equal(type, array.GetType().GetElementType());
            Assert.Equal(3, array.Length);
        }
    }

    [Fact]
    public void LayoutElementHandlersReachTheElement()
    {
        Layout layout = new GameObject("layout").AddComponent<Layout>();
        var values = new Dictionary<string, object>
        {
            { "ignoreLayout", true }, { "minWidth", 1f }, { "minHeight", 2f }, { "preferredWidth", 3f },
            { "preferredHeight", 4f }, { "flexibleWidth", 5f }, { "flexibleHeight", 6f }, { "layoutPriority", 7 },
        };
        foreach (var pair in values)
        {
            Type type = pair.Value.GetType();
            // Each property goes through the setter handler, is read back by reflection, and then
            // goes through the getter handler.
            Call(typeof(LayoutElement), "set_" + pair.Key, new[] { type }, layout, pair.Value);
            Assert.Equal(pair.Value, typeof(LayoutElement).GetProperty(pair.Key).GetValue(layout));
            object got = Call(typeof(LayoutElement), "get_" + pair.Key, Type.EmptyTypes, layout);
            // The getter's raw stack value (for example, a bool read from an integer slot) is
            // turned into the property's type before the comparison.
            Assert.Equal(pair.Value, typeof(LayoutElement).GetProperty(pair.Key).PropertyType.CheckCLRTypes(got));
        }
        Call(typeof(LayoutElement), "CalculateLayoutInputHorizontal", Type.EmptyTypes, layout);
        Call(typeof(LayoutElement), "CalculateLayoutInputVertical", Type.EmptyTypes, layout);
        Assert.Equal(11, layout.Calculated);
        Assert.Empty(intp.ManagedStack);
    }

    [Fact]
    public void MeshClipperAndButtonHandlersReachTheEngine()
    {
        Effect effect = new GameObject("effect").AddComponent<Effect>();
        // The Mesh overload and the VertexHelper overload must both end in the override, giving 2.
        Call(typeof(BaseMeshEffect), "ModifyMesh", new[] { typeof(Mesh) }, effect, new Mesh());
        Call(typeof(BaseMeshEffect), "ModifyMesh", new[] { typeof(VertexHelper) }, effect, new VertexHelper(new Mesh()));
        Assert.Equal(2, effect.Modified);

        Clipper clipper = new Clipper();
        Assert.Same(ClipperRegistry.instance, Call(typeof(ClipperRegistry), "get_instance", Type.EmptyTypes));
        Call(typeof(ClipperRegistry), "Register", new[] { typeof(IClipper) }, clipper);
        // Cull is called through its handler while the clipper is registered, so the clipper is
        // clipped once.
        Call(typeof(ClipperRegistry), "Cull", Type.EmptyTypes, ClipperRegistry.instance);
        Call(typeof(ClipperRegistry), "Unregister", new[] { typeof(IClipper) }, clipper);
        // A direct Cull after Unregister leaves the count at 1, which shows the handler really
        // removed the clipper.
        ClipperRegistry.instance.Cull();
        Assert.Equal(1, clipper.Clipped);

        Button button = new GameObject("button").AddComponent<Button>();
        // The getter handler must hand back the button's own onClick event object.
        Assert.Same(button.onClick, Call(typeof(Button), "get_onClick", Type.EmptyTypes, button));
        Assert.Empty(intp.ManagedStack);
    }

    [Fact]
    public void FindCullAndClipWorldRectWritesTheByRefBoolBack()
    {
        RectMask2D mask = new GameObject("mask").AddComponent<RectMask2D>();
        ((RectTransform)mask.transform).sizeDelta = new Vector2(10, 20);
        MethodInfo method = typeof(Clipping).GetMethod("FindCullAndClipWorldRect");
        // Slot 0 holds the ref bool, slot 1 the list of masks, and slot 2 the reference to slot 0.
        StackObject* stack = stackalloc StackObject[3];
        foreach (var masks in new[] { new List<RectMask2D> { mask }, new List<RectMask2D>() })
        {
            // The bool starts as the opposite of the expected answer (1 for no masks, 0 for one
            // mask), so a match proves the handler wrote it back.
            stack->ObjectType = ObjectTypes.Integer;
            stack->Value = masks.Count == 0 ? 1 : 0;
            StackObject* esp = ILIntepreter.PushObject(stack + 1, intp.ManagedStack, masks);
            esp = ILIntepreter.PushReference(esp, stack);
            StackObject* ret = app.RedirectMap[method](intp, esp, intp.ManagedStack, null, false);
            // The two arguments are popped and the Rect result is pushed at stack + 1, which
            // leaves the top at stack + 2.
            Assert.True(ret == stack + 2);
            Assert.Equal(masks.Count, stack->Value);
            Rect rect = (Rect)StackObject.ToObject(stack + 1, app, intp.ManagedStack);
            // With the single 10 by 20 mask the rect is 10 wide; with no masks the rect is empty,
            // with width 0.
            Assert.Equal(masks.Count == 0 ? 0 : 10, rect.width);
            // Frees the Rect's slot so the next pass starts from the same empty stack.
            intp.Free(stack + 1);
        }
    }
}
