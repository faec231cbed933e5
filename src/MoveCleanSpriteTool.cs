using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MoveCleanSpriteTool : BaseTool {
    [Header("----触碰的次数----")]
    public int touchNum = 5;


    public SpriteRenderer[] targetSprite;
    public Collider[] targetCollider;
    /// <summary>
    /// Holds one counter per target sprite. It stays null when there are no targets.
    /// </summary>
    private int[] CurrentNum;


    public UnityEvent OnCompleteEvent = new UnityEvent();

    protected override void Start()
    {
        base.Start();
        if (targetSprite != null && targetSprite.Length > 0)
            CurrentNum = new int[targetSprite.Length];
    }



    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
    }
}
