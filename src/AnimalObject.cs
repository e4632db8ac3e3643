using UnityEngine;

public class AnimalObject : DestructibleObject
{
    [Header("Animal")]
    [SerializeField]
    private float moveSpeed = 150f;
    [SerializeField]
    private float minMoveDuration = 2f;
    [SerializeField]
    private float maxMoveDuration = 5f;
    [SerializeField]
    private float borderOffset = 500f;

    private bool isMoving = true;
    private float direction = 1f;
    private float moveTimer;

    public bool IsMoving { get { return isMoving; } }

    private void Start()
    {
        direction = Random.Range(0, 2) == 0 ? -1f : 1f;
        moveTimer = Random.Range(minMoveDuration, maxMoveDuration);
        UpdateFlip();
    }

    private void FixedUpdate()
    {
        if (!isMoving || CachedRigidbody == null || CurrentTerrain == null)
        {
            return;
        }

        moveTimer -= Time.fixedDeltaTime;
        float x = CachedTransform.localPosition.x;
        if (moveTimer <= 0f || x < CurrentTerrain.LeftBorder + borderOffset && direction < 0f || x > CurrentTerrain.RightBorder - borderOffset && direction > 0f)
        {
            direction = -direction;
            moveTimer = Random.Range(minMoveDuration, maxMoveDuration);
            UpdateFlip();
        }

        CachedRigidbody.velocity = new Vector2(direction * moveSpeed, CachedRigidbody.velocity.y);
    }

    public void StartMoving()
    {
        isMoving = true;
    }

    public void StopMoving()
    {
        isMoving = false;
        if (CachedRigidbody != null)
        {
            CachedRigidbody.velocity = new Vector2(0f, CachedRigidbody.velocity.y);
        }
    }

    private void UpdateFlip()
    {
        Vector3 scale = CachedTransform.localScale;
        scale.x = Mathf.Abs(scale.x) * direction;
        CachedTransform.localScale = scale;
    }
}
