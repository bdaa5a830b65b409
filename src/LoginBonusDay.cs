/*
 * Holds scene references and a day number for one login bonus entry, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusDay : MonoBehaviour
{
    public RectTransform presentRT;
    public RectTransform hintRT;
    public Image hintRectImage;
    public Text addHintNumText;
    public Text dayText;
    public ParticleSystem particle;
    public int day;
} 
