public enum ServerType
{
}
