/// <summary>
/// Product ids; only Card, with id 1, is named.
/// </summary>
public enum ProductEnum
{
    Card = 1
}
