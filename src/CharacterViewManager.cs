/*
 * Builds the heroine's appearance from layered parts. Each direct child of this object is a group
 * (bo, br, ch, cl, ey, ha, mo, sw) whose own children are alternative pieces. Clear hides every
 * piece in every group, and Show(n) clears first and then turns on the pieces listed for stage n.
 * GameManager passes its remaining-win counter as n, which starts at 7 and drops by one per win. A
 * higher n therefore shows more cl pieces: 7 shows cl1 to cl7, while 3 shows only cl5, cl6 and
 * cl7. The piece set chosen for each stage lives entirely in the switch below.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterViewManager : MonoBehaviour
{
    void Start()
    {
        // Starts with every piece hidden until Show picks a stage.
        Clear();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Deactivates grandchildren only; the group objects themselves keep their active state.
    /// </summary>
    private void Clear()
    {
        foreach (Transform parentTransform in transform)
        {
            SetChildrenActive(parentTransform.gameObject, false);
        }
    }

    /// <summary>
    /// n runs from 0 to 7. Any other value, such as a negative counter, hits the default case and
    /// leaves every piece hidden apart from the ha group activation.
    /// </summary>
    public void Show(int n)
    {
        // Clearing first means pieces from the previous stage never stay visible alongside the new
        // set.
        Clear();

        // Transform.Find returns null for a missing name, so every group name used below must
        // exist as a direct child, or the calls that follow throw.
        Transform bo = transform.Find("bo");
        Transform br = transform.Find("br");
        Transform ch = transform.Find("ch");
        Transform cl = transform.Find("cl");
        Transform ey = transform.Find("ey");
        Transform ha = transform.Find("ha");
        Transform mo = transform.Find("mo");
        Transform sw = transform.Find("sw");

        //眉毛はずっと表示
        ha.gameObject.SetActive(true);

        switch (n)
        {
            //1
            case 0:
                // Stage 0 shows no cl pieces at all.
                bo.transform.Find("bo2").gameObject.SetActive(true);
                br.transform.Find("br5").gameObject.SetActive(true);
                ey.transform.Find("ey1").gameObject.SetActive(true);
                mo.transform.Find("mo3").gameObject.SetActive(true);
                break;
            //2
            case 1:
                // From stage 1 up, each case adds the next lower-numbered cl piece to the set of
                // the stage below: stage 1 shows cl7, stage 2 shows cl6 and cl7, and so on.
                bo.transform.Find("bo2").gameObject.SetActive(true);
                br.transform.Find("br4").gameObject.SetActive(true);
                ey.transform.Find("ey6").gameObject.SetActive(true);
                mo.transform.Find("mo2").gameObject.SetActive(true);
                cl.transform.Find("cl7").gameObject.SetActive(true);
                break;
            //3
            case 2:
                bo.transform.Find("bo1b").gameObject.SetActive(true);
                br.transform.Find("br2").gameObject.SetActive(true);
                ey.transform.Find("ey6").gameObject.SetActive(true);
                mo.transform.Find("mo5").gameObject.SetActive(true);
                cl.transform.Find("cl6").gameObject.SetActive(true);
                cl.transform.Find("cl7").gameObject.SetActive(true);
                break;
            //4
            case 3:
                bo.transform.Find("bo1b").gameObject.SetActive(true);
                br.transform.Find("br2").gameObject.SetActive(true);
                ey.transform.Find("ey6").gameObject.SetActive(true);
                mo.transform.Find("mo3").gameObject.SetActive(true);
                cl.transform.Find("cl5").gameObject.SetActive(true);
                cl.transform.Find("cl6").gameObject.SetActive(true);
                cl.transform.Find("cl7").gameObject.SetActive(true);
                break;
            //5
            case 4:
                // Stages 4 to 7 share bo1a and br1, while the eye and mouth pieces still vary per
                // stage.
                bo.transform.Find("bo1a").gameObject.SetActive(true);
                br.transform.Find("br1").gameObject.SetActive(true);
                ey.transform.Find("ey6").gameObject.SetActive(true);
                mo.transform.Find("mo3").gameObject.SetActive(true);
                cl.transform.Find("cl4").gameObject.SetActive(true);
                cl.transform.Find("cl5").gameObject.SetActive(true);
                cl.transform.Find("cl6").gameObject.SetActive(true);
                cl.transform.Find("cl7").gameObject.SetActive(true);
                break;
            //6
            case 5:
                bo.transform.Find("bo1a").gameObject.SetActive(true);
                br.transform.Find("br1").gameObject.SetActive(true);
                ey.transform.Find("ey6").gameObject.SetActive(true);
                mo.transform.Find("mo2").gameObject.SetActive(true);
                cl.transform.Find("cl3").gameObject.SetActive(true);
                cl.transform.Find("cl4").gameObject.SetActive(true);
                cl.transform.Find("cl5").gameObject.SetActive(true);
                cl.transform.Find("cl6").gameObject.SetActive(true);
                cl.transform.Find("cl7").gameObject.SetActive(true);
                break;
            //7
            case 6:
                bo.transform.Find("bo1a").gameObject.SetActive(true);
                br.transform.Find("br1").gameObject.SetActive(true);
                ey.transform.Find("ey1").gameObject.SetActive(true);
                mo.transform.Find("mo4").gameObject.SetActive(true);
                cl.transform.Find("cl2").gameObject.SetActive(true);
                cl.transform.Find("cl3").gameObject.SetActive(true);
                cl.transform.Find("cl4").gameObject.SetActive(true);
                cl.transform.Find("cl5").gameObject.SetActive(true);
                cl.transform.Find("cl6").gameObject.SetActive(true);
                cl.transform.Find("cl7").gameObject.SetActive(true);
                break;
            //8
            case 7:
                bo.transform.Find("bo1a").gameObject.SetActive(true);
                br.transform.Find("br1").gameObject.SetActive(true);
                ey.transform.Find("ey1").gameObject.SetActive(true);
                mo.transform.Find("mo1").gameObject.SetActive(true);
                // Stage 7, the starting value of GameManager's counter, is the only case that
                // shows cl1.
                cl.transform.Find("cl1").gameObject.SetActive(true);
                cl.transform.Find("cl2").gameObject.SetActive(true);
                cl.transform.Find("cl3").gameObject.SetActive(true);
                cl.transform.Find("cl4").gameObject.SetActive(true);
                cl.transform.Find("cl5").gameObject.SetActive(true);
                cl.transform.Find("cl6").gameObject.SetActive(true);
                cl.transform.Find("cl7").gameObject.SetActive(true);
                break;
            // Out-of-range stages fall through with nothing shown.
            default:
                break;
        }
    }

    //子のGameObjectの表示を切り替えるメソッド
    void SetChildrenActive(GameObject g, bool active)
    {
        // Enumerating a Transform visits its direct children only, so deeper descendants keep
        // their state.
        foreach (Transform childTransform in g.transform)
        {
            childTransform.gameObject.SetActive(active);
        }
    }
}
