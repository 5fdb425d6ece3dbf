// Stand-in for the Yunva voice SDK's native layer (not the real SDK): parsers are handles to field tables.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace YunvaIM
{
    public static class YunVaImInterface
    {
        /// <summary>Answers built by YunvaMsgBase.GetMsg, waiting for the SDK's pump.</summary>
        public static Queue<InvokeEventClass> eventQueue = new Queue<InvokeEventClass>();

        class Parser
        {
            public Dictionary<int, List<object>> fields = new Dictionary<int, List<object>>();
            public List<IntPtr> strings = new List<IntPtr>();
        }

        static Dictionary<uint, Parser> parsers = new Dictionary<uint, Parser>();
        static uint nextParser = 1;

        /// <summary>
        /// Answers cmd as the native layer does: a parser holding fields[i] (uint or string) at index i + 1
        /// goes through YunvaMsgBase.GetMsg, which queues the typed message; then the parser is freed.
        /// </summary>
        public static void Answer(ProtocolEnum cmd, params object[] fields)
        {
            uint handle = nextParser++;
            var parser = new Parser();
            for (int i = 0; i < fields.Length; i++)
            {
                if (fields[i] != null)
                    parser.fields[i + 1] = new List<object> { fields[i] };
            }
            parsers[handle] = parser;
            try
            {
                YunvaMsgBase.GetMsg((uint)cmd, handle);
            }
            finally
            {
                parsers.Remove(handle);
                foreach (var p in parser.strings)
                    Marshal.FreeCoTaskMem(p);
            }
        }

        static object Get(uint parser, int index, int pos)
        {
            Parser p;
            List<object> values;
            if (parsers.TryGetValue(parser, out p) && p.fields.TryGetValue(index, out values) && pos >= 0 && pos < values.Count)
                return values[pos];
            return null;
        }

        /// <summary>The uint at index (pos-th value); 0 when absent.</summary>
        public static uint parser_get_uint32(uint parser, int index, int pos)
        {
            var value = Get(parser, index, pos);
            return value is uint ? (uint)value : 0;
        }

        /// <summary>The string at index as native UTF-8 memory, freed with the parser; IntPtr.Zero when absent.</summary>
        public static IntPtr parser_get_string(uint parser, int index, int pos)
        {
            var value = Get(parser, index, pos) as string;
            if (value == null)
                return IntPtr.Zero;
            var ptr = Marshal.StringToCoTaskMemUTF8(value);
            parsers[parser].strings.Add(ptr);
            return ptr;
        }

        public static string IntPtrToString(IntPtr ptr)
        {
            return ptr == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(ptr);
        }
    }
}
