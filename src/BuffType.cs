public enum BuffType
{
}
