/// <summary>
/// ブロックの移動方向
/// </summary>
public enum MoveDirection
{
	Top,
	Bottom,
	Right,
	Left,
}
