/*
 * A scroll view that snaps to pages. When a drag ends, it eases its normalized position onto the
 * nearest page and reports page indices through events. InitPages sets the page counts and the
 * fraction each page takes up. OnEndDrag picks a page, Update moves toward it every frame and
 * raises OnFinishSnap on arrival, and OnBeginDrag cancels a snap in progress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollSnap : ScrollRect
{
    public Transform contentParent;

    public int hOffset;
    public int horizontalPages = 1;
    public int verticalPages = 1;

    public float smooth = 10f;

    public int hIndex { get; private set; }
    public int vIndex { get; private set; }

    private Vector2 targetPosition;

    private float hPerPage;
    private float vPerPage;

    private bool snapping = false;


    public bool forcePositionUpdate = false;

    public event Action OnStartDrag;
    public event Action<int> OnFinishDrag;
    public event Action<int> OnFinishSnap;

    public void InitPages(int xPages, int yPages)
    {
        // Pages divide the 0 to 1 normalized range. With 5 pages, hPerPage is 0.25, so page 2 sits
        // at 0.5.
        hPerPage = 1f / (xPages - 1);
        vPerPage = 1f / (yPages - 1);

        horizontalPages = xPages;
        verticalPages = yPages;

        targetPosition = GetSnapPosition();
    }

    public void SetPagePosition(int xPage, int yPage)
    {
        // x comes from the page number and y is fixed at 0.9. The flag makes the direct Update
        // call recompute targetPosition from the stored indices.
        normalizedPosition = new Vector2(xPage * hPerPage, 0.9f);
        forcePositionUpdate = true;

        Update();
    }

    void Update()
    {
        if (snapping)
        {
            // A frame-scaled Lerp gives an ease-out. With smooth 10 and 1/60 s frames, each frame
            // closes about a sixth of the remaining gap, and within 0.009 the position jumps
            // exactly onto the target.
            normalizedPosition = Vector2.Lerp(normalizedPosition, targetPosition, smooth * Time.deltaTime);

            if (Vector2.Distance(normalizedPosition, targetPosition) < 0.009f)
            {
                normalizedPosition = targetPosition;

                // The final x gives the page, for example 0.5 / 0.25 = 2, which is then clamped to
                // the valid range.
                var index = Mathf.RoundToInt(normalizedPosition.x / hPerPage);
                if (!OnFinishSnap.IsNullOrEmpty())
                {
                    OnFinishSnap(Mathf.Clamp(index, 0, horizontalPages - 1));
                }
                snapping = false;
            }
        }
        if (forcePositionUpdate)
        {
            forcePositionUpdate = false;
            targetPosition = GetSnapPosition();
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        snapping = false;
        if (!OnStartDrag.IsNullOrEmpty())
        {
            OnStartDrag();
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        UpdateIndex();
        targetPosition = GetSnapPosition();
        snapping = true;

        if (!OnFinishDrag.IsNullOrEmpty())
        {
            // The reported page is read back from the target x, which was built from the clamped
            // hIndex, so it is known before the snap animation runs.
            OnFinishDrag(Mathf.RoundToInt(targetPosition.x / hPerPage));
        }
    }

    void UpdateIndex()
    {
        // The locals hide the properties. An axis that is turned off or has no pages keeps its
        // previous index.
        int hIndex = -1;
        int vIndex = -1;

        if (horizontal && horizontalPages > 0)
        {
            float page = normalizedPosition.x / hPerPage;

            // Rounding picks the nearest page. For example, x 0.6 with 0.25 per page gives 2.4,
            // which is page 2.
            hIndex = Mathf.RoundToInt(page);
            // Clamped to the last page, so an overscroll past the end snaps back onto it.
            hIndex = Mathf.Clamp(hIndex, 0, horizontalPages - 1);
            this.hIndex = hIndex;
        }

        if (vertical && verticalPages > 0)
        {
            vIndex = Mathf.RoundToInt(normalizedPosition.y / vPerPage);
            vIndex = Mathf.Clamp(vIndex, 0, verticalPages - 1);
            this.vIndex = vIndex;
        }
    }

    Vector2 GetSnapPosition()
    {
        // On an axis that is off or has no pages, the current value is kept, so the snap never
        // moves along it.
        return new Vector2(
                (horizontal && horizontalPages > 0) ? hIndex * hPerPage : normalizedPosition.x,
                (vertical && verticalPages > 0) ? vIndex * vPerPage : normalizedPosition.y
        );
    }
}
