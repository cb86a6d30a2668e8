// Stand-in for ScrollSnapRect, the paged scroll view script: keeps the page that SetPage sets.
using UnityEngine;

public class ScrollSnapRect : MonoBehaviour
{
    public int page;

    public void SetPage(int aPageIndex)
    {
        page = aPageIndex;
    }
}
