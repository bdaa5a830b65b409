/*
 * Stores one puzzle as an asset: level and stage numbers, a field of block codes with its size,
 * the expected answers, the minimum move count, hole and lock counts, star positions and hints.
 * Answer.IsSame matches a placement by its cell and open sides.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage : ScriptableObject {

	//ステージ情報
	public int level;
	public int stage;
	public int fieldSize;
	public int[] field;

	public List<Answer> answers;
	public List<Answer> answersBefore;

	public int minMoveCount;	

	public int holeCount;
	public int lockCount;

	public int[] starPosition;

	public List<Hint> hints;

	public Stage () {
		hints = new List<Hint> ();
		answers = new List<Answer>();
	}
	
}
////////////////////////////////////////////////////////////

[System.Serializable]
public class Hint{

	//移動方向
	public MoveDirection direction;
	public int fromId;
	public int x;
	public int y;
	
	//置くブロック
	public int block;

	/// <summary>
	/// This constructor leaves direction and fromId at their defaults.
	/// </summary>
	public Hint(int tx, int ty, int b){
		x = tx;
		y = ty;
		block = b;

	}
}
////////////////////////////////////////////////////////////

[System.Serializable]
public class Answer {
	//ブロックの位置
	public int position;
	
	//穴もどき
	public bool isPathTop;
	public bool isPathBottom;
	public bool isPathRight;
	public bool isPathLeft;

	public Answer(int pos, bool isTop, bool isBottom, bool isRight, bool isLeft){
		position = pos;

		isPathTop = isTop;
		isPathBottom = isBottom;
		isPathRight = isRight;
		isPathLeft = isLeft;
	}

	/// <summary>
	/// All five checks run, and any difference in cell or open sides gives false.
	/// </summary>
	public bool IsSame( Answer target ){
		bool result = true;

		if( position != target.position ){
			result = false;
		}
		if( isPathTop != target.isPathTop ){
			result = false;
		}
		if( isPathRight != target.isPathRight ){
			result = false;
		}
		if( isPathLeft != target.isPathLeft ){
			result = false;
		}
		if( isPathBottom != target.isPathBottom ){
			result = false;
		}

		return result;
	}
}
