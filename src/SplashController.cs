using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 最初のシーン：AppInitializerでセーブデータを読み込んだ後にタイトルへ
/// </summary>
public class SplashController : MonoBehaviour
{
	void Start ()
	{
		SceneManager.LoadScene ("Index");
	}
}
