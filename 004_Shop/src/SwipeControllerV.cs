/*
 * Turns a horizontal ScrollRect into paged swiping with a row of indicator dots. Initialize makes
 * one dot per page, widens content by one viewport width for each extra page and goes to
 * startPlane, which then holds the current page index. Drags, NextSlide, PreviousSlide, GoToPage
 * and JumpToPage all move content to minus width times page. Move scales the dots from the scroll
 * position, and SetDotsImage marks the current dot.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class SwipeControllerV : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    [SerializeField] private RectTransform canvasTransform;
    [SerializeField] private RectTransform content;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private Image dotPrefab;
    [SerializeField] private Transform dotParent;
    /// <summary>
    /// Serialized starting page, then overwritten on each page move and read back through
    /// CurrentPage.
    /// </summary>
    [SerializeField] private int startPlane = 0;
    [SerializeField] private Sprite dotsNonSelectionSprite;
    [SerializeField] private Sprite dotsSelectionSprite;
    [SerializeField] private int swipeDelay = 100;
    public Action<int> OnPageChanged;
    public static event Action SwipeCallback;

    public int CurrentPage => startPlane;
    
    private float sizeOfImage;
    private float initialSizeOfImage;
    private float beginDrag;
    private int topOffset_16_9 = 90;
    private int topOffset18_9 = 120;
    private int topOffset4_3 = 0;
    
    private List<Image> dots = new List<Image>();
    private int amountOfImages = 0;

    private RectTransform ScrollRectRectTransform;
    

    public void Initialize(int pagesCount)
    {
        amountOfImages = pagesCount;
        
        for (int i = 0; i < amountOfImages; i++)
        {
            Image dot = Instantiate(dotPrefab, dotParent);
            dots.Add(dot);
            dot.transform.localScale = Vector2.zero;
        }
        
        ScrollRectRectTransform = scrollRect.GetComponent<RectTransform>();
        
        sizeOfImage = ScrollRectRectTransform.rect.width;
        
        initialSizeOfImage = sizeOfImage;
        
        // Example: a scroll rect 1080 wide with 3 pages adds 2160 to the content width; the
        // content height becomes the scroll rect's sizeDelta height.
        content.sizeDelta = new Vector2(content.sizeDelta.x + (sizeOfImage * (amountOfImages - 1)), ScrollRectRectTransform.sizeDelta.y);

        var x = canvasTransform.sizeDelta.x / canvasTransform.sizeDelta.y;

        GoToPage(startPlane);
    }
    
    private void OnDestroy()
    {
    }
    
    public void NextSlide()
    {
        if (amountOfImages == 0)
            return;

            // Wraps around: from the last page it goes to page 0, and it always raises
            // OnPageChanged.
            GoToPage(startPlane == amountOfImages - 1 ? 0 : startPlane + 1);

            OnPageChanged?.Invoke(startPlane);
    }
    
    public void PreviousSlide()
    {
        if (amountOfImages == 0)
            return;

            GoToPage(startPlane == 0 ? amountOfImages - 1 : startPlane - 1);

            OnPageChanged?.Invoke(startPlane);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        int pageBeforeDrag = startPlane;
        SwipeCallback?.Invoke();
        // A positive difference means content moved left since the drag began, so the next page is
        // shown; at the last page it snaps back. A drag with no net movement is left unchanged.
        if (beginDrag - scrollRect.content.localPosition.x > 0)
        {
            if (amountOfImages - 1 != startPlane)
            {
                GoToPage(startPlane + 1);
            }
            else
            {
                GoToPage(startPlane);
            }
        }
        else if(beginDrag - scrollRect.content.localPosition.x < 0)
        {
            if (0 < startPlane)
            {
                GoToPage(startPlane - 1);
            } 
            else
            {
                GoToPage(startPlane);
            }
        }

        // Raised only when the drag changed the page.
        if (startPlane != pageBeforeDrag)
        {
            OnPageChanged?.Invoke(startPlane);
        }
    }

    /// <summary>
    /// Moves to the page at once, without the slide.
    /// </summary>
    public void JumpToPage(int page)
    {
        startPlane = page;
        // Before Initialize there is no transform to measure, so only the page and the dots are
        // updated.
        if (ScrollRectRectTransform != null)
        {
            scrollRect.content.localPosition = ScrollRectRectTransform.sizeDelta.x * page * Vector2.left;
            Move();
        }
        SetDotsImage();
    }

    /// <summary>
    /// Slides to the page; with notify, raises OnPageChanged for it.
    /// </summary>
    public void GoToPage(int page, bool notify)
    {
        GoToPage(page);
        if (notify)
        {
            OnPageChanged?.Invoke(page);
        }
    }
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        beginDrag = scrollRect.content.localPosition.x;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public async void GoToPage(int page)
    {
        // All fifteen lerp steps run within this call, with t equal to i * deltaTime * 8. At 60
        // fps, step 14 gives t of about 1.87, which Vector2.Lerp clamps to 1, so content lands
        // exactly on the page.
        for (int i = 0; i < 15; i++)
        {
            scrollRect.content.localPosition = Vector2.Lerp(scrollRect.content.localPosition, ScrollRectRectTransform.sizeDelta.x * page * Vector2.left,
                i * Time.deltaTime * 8);
         
            Move();
        }

        // startPlane is set at once, so the caller reads the new page; the dots update after this
        // yield.
        startPlane = page;

        // Because the method is async void, callers cannot await it; they see startPlane updated
        // before the dots change.
        await Task.Yield();
        
        SetDotsImage();
    }

    private void Move()
    {
        // Example with 4 pages: step is 0.25 and the dots sit at p 0, 1/3, 2/3 and 1. At scroll 0,
        // dot 0 gets val 0.25 and scale 1, and dot 1 gets val 0 and scale 0. For p above 0.5 the
        // formula is mirrored, and Vector3.Lerp clamps val/step to 1.
        float step = Mathf.Max(0, Mathf.Min(1, 1f / amountOfImages));
        
        for(int i = 0; i < amountOfImages; i++)
        {
            float p = ((float)i / (amountOfImages - 1));
            float val = Mathf.Max(0, Mathf.Min(1f, scrollRect.horizontalNormalizedPosition - p + step));
            
            if (p > 0.5f)
            {
                val = Mathf.Max(0, Mathf.Min(1f, p - (scrollRect.horizontalNormalizedPosition - step)));
            }
        
            dots[i].transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, val/step);
        }
    }

    private void SetDotsImage()
    {
        if (dots is null)
            return;
        
        for (int i = 0; i < dots.Count; i++)
        {
            if (i != startPlane)
            {
                // Without assigned sprites the dot is tinted instead; when sprites are set, only
                // the sprite changes.
                if (dotsNonSelectionSprite is null)
                {
                    dots[i].color = new Color(0.8966f, 0.8966f, 0.8966f, 0.5137f);
                    
                    continue;
                }
                    
                dots[i].sprite = dotsNonSelectionSprite;
            }
            else
            {
                if (dotsSelectionSprite is null)
                {
                    dots[i].color = new Color(0.957f, 0.957f, 0.957f, 1);
                    
                    continue;
                }
                    
                dots[i].sprite = dotsSelectionSprite;
            }
        }
    }
}
