/// <summary>
/// ブロックのタイプ
/// </summary>
public enum BlockType
{
	Normal,
	Start,
	Goal,
}
