namespace YunvaIM
{
    /// <summary>
    /// One queued answer: its id and the typed message.
    /// </summary>
    public class InvokeEventClass
    {
        public ProtocolEnum eventType;
        public object dataObj;

        public InvokeEventClass(ProtocolEnum eventType, object dataObj)
        {
            this.eventType = eventType;
            this.dataObj = dataObj;
        }
    }
}
