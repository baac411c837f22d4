/*
 * Runs a scrolling news ticker inside a GridLayoutGroup. Start adds two text rows from the prefab,
 * holding news[0] and news[1], so news needs at least two entries. Live then waits lifeTime
 * seconds and slides the rows up. It deletes the top row, appends the next headline and starts
 * itself again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BBCNewsReel : MonoBehaviour {
    public float lifeTime = 5;
    public string[] news;
    public GameObject prefab;
    int index;
    GridLayoutGroup glg;
    RectTransform rectTransform;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        glg = GetComponent<GridLayoutGroup>();
    }
    void Start ()
    {
        GameObject go = Instantiate(prefab, transform);

        go.GetComponent<Text>().text = news[index];

        index++;

        go = Instantiate(prefab, transform);

        go.GetComponent<Text>().text = news[index];

        index++;

        StartCoroutine(Live());
	}
	
    IEnumerator Live()
    {
        yield return new WaitForSeconds(lifeTime);

        // Top padding drops 1 pixel per fixed step until it reaches -24. That is 24 steps from 0,
        // which moves the first row out before it is destroyed.
        while (glg.padding.top != -24)
        {

            yield return new WaitForFixedUpdate();
            glg.padding.top = (int)Mathf.MoveTowards(glg.padding.top, -24, 1);
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        Destroy(transform.GetChild(0).gameObject);

        glg.padding.top = 0;
        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);

        // Wraps the headline index. With three entries, rows show 0 and 1, then 2, 0, 1 and so on.
        if (index == news.Length)
        {
            index = 0;
        }
        GameObject go = Instantiate(prefab, transform);


        go.GetComponent<Text>().text = news[index];

        index++;

        StartCoroutine(Live());

    }



}
