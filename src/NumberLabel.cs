/*
 * Shows a floating number that rises and then deactivates itself. Gold numbers are yellow with a
 * gold icon and rise further and more slowly after a pause. Hero numbers are red, monster numbers
 * are white, and both take a short bouncy rise.
 */
using UnityEngine;
using System.Collections;

public class NumberLabel : MonoBehaviour
{
	TextMesh textMesh;

    [SerializeField]
    SpriteRenderer _gold;

	void Awake()
	{
		textMesh = GetComponent<TextMesh>();

		MeshRenderer renderer = GetComponent<MeshRenderer>();
		// A dedicated sorting layer keeps the text drawn against sprites.
		renderer.sortingLayerName = "NumberLabel";
        
        // The icon starts hidden, and only SetGoldText turns it on.
        _gold.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		// The label is turned to face along +z each time it is enabled.
		transform.LookAt(transform.position + Vector3.forward);
	}

    public void SetGoldText(string text)
    {
        textMesh.text = text;
        _gold.gameObject.SetActive(true);

        SetColor(Color.yellow);

        GoldRise(0.8f, 1.5f, 0.2f);
    }

	public void SetHeroText(string text)
	{
		textMesh.text = text;
        _gold.gameObject.SetActive(false);

        SetColor(Color.red);
        
        Rise(0.1f, 0.4f, 0.1f);
    }

    public void SetMonsterText(string text)
    {
        textMesh.text = text;
        _gold.gameObject.SetActive(false);

        SetColor(Color.white);
        
        Rise(0.1f, 0.4f, 0.1f);

    }

    void SetColor(Color color)
    {
        textMesh.color = color;
    }

    void Rise(float upDistance,float riseTieme = 0.4f,float stayTime = 0.1f)
	{
		StartCoroutine(RiseUp(upDistance, riseTieme, stayTime, false));
	}

	IEnumerator RiseUp(float distance,float riseTime,float stayTime,bool zoom)
	{
		iTween.MoveBy(gameObject, iTween.Hash("y", distance, "time", riseTime , "easetype", "easeInBounce"));

		// The wait covers the whole move plus the stay, so the label deactivates after lingering
		// at the top.
		yield return new WaitForSeconds(stayTime + riseTime);
		
		gameObject.SetActive(false);
	}

    void GoldRise(float upDistance, float riseTieme = 0.4f, float stayTime = 0.1f)
    {
        StartCoroutine(GoldRiseUp(upDistance, riseTieme, stayTime, false));
    }

    IEnumerator GoldRiseUp(float distance, float riseTime, float stayTime, bool zoom)
    {
        // Here the pause comes before the move, so deactivation happens as soon as the motion
        // ends.
        iTween.MoveBy(gameObject, iTween.Hash("delay",stayTime ,"y", distance, "time", riseTime, "easetype", "linear"));

        yield return new WaitForSeconds(riseTime + stayTime);

        gameObject.SetActive(false);
    }
}
