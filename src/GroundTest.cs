/*
 * While TestsEnabled is set, periodically casts a ray down against `whatIsGround`. A hit collider
 * tagged Ground counts as being on the ground. Each test writes the animator's isOnGround bool,
 * and a change also raises onIsOnGroundChanged.
 */
using UnityEngine;

public class GroundTest : MonoBehaviour
{
    public float raycastLength = 0.2f;
    public Animator animator;
    public LayerMask whatIsGround;
    public BoolEvent onIsOnGroundChanged = new BoolEvent();
    public float testsPerSec = 3f;

    private Transform cacheTransform;
    private float testsFrequency = 1f;
    private bool _isOnGround;
    private float timer = 0f;
    private int m_AnimIsOnGroundHash;

    public LayerMask WhatIsGround
    {
        get
        {
            return whatIsGround;
        }
    }

    public bool IsOnGround
    {
        get
        {
            return _isOnGround;
        }
    }

    public float TestsFrequency
    {
        get
        {
            return testsFrequency;
        }
        set
        {
            testsFrequency = value;
        }
    }

    public bool TestsEnabled
    {
        get;
        set;
    }

    private void Awake()
    {
        cacheTransform = transform;
        // Despite its name, this holds the period in seconds; 3 tests per second gives about 0.333
        // s.
        testsFrequency /= testsPerSec;
        m_AnimIsOnGroundHash = Animator.StringToHash("isOnGround");
    }

    private void Start()
    {
        // Starting from the animator's value means the first test raises the event only on a real
        // change.
        _isOnGround = animator.GetBool(m_AnimIsOnGroundHash);
    }

    private void Update()
    {
        if (!TestsEnabled)
        {
            return;
        }
        // A period of zero or less tests every frame.
        if (testsFrequency > 0f)
        {
            timer -= Time.deltaTime;
            if (timer > 0f)
            {
                return;
            }
            timer = testsFrequency;
        }
        CheckGroundRaycast();
    }

    public void CheckGroundRaycast()
    {
        var startOffset = 0.1f;
        var origin = cacheTransform.position;
        // The ray starts 0.1 above the pivot and is lengthened by the same amount, so it reaches
        // `raycastLength` below the pivot.
        origin.y += startOffset;

        Debug.DrawLine(origin, cacheTransform.position + (-Vector3.up) * (raycastLength + startOffset), Color.white, 0.5f);
        RaycastHit hit;
        bool raycastHit = Physics.Raycast(origin, -Vector3.up, out hit, raycastLength + startOffset, whatIsGround);
        bool currentlyOnGround = raycastHit && hit.collider.CompareTag("Ground");
        SetIsOnGround(currentlyOnGround);
    }

    public void SetIsOnGround(bool isOnGround)
    {
        // Listeners run before `_isOnGround` updates, so IsOnGround still reads the old value
        // inside them.
        if (isOnGround != _isOnGround)
        {
            onIsOnGroundChanged.Invoke(isOnGround);
            _isOnGround = isOnGround;
        }
        if (animator.isActiveAndEnabled)
        {
            animator.SetBool(m_AnimIsOnGroundHash, isOnGround);
        }
    }

    public void SetNextTestDelay(float time)
    {
        timer = time;
    }

    public void TestNow()
    {
        CheckGroundRaycast();
    }
}
