/*
 * Blends two Cinemachine virtual cameras, both set to follow the object tagged Paddle, through the
 * CinemachineMixingCamera on this object. Start sets their follow targets and confiner shapes from
 * colliders found by tag. Each Update first moves the mixer weights toward the close or far view,
 * as useCloseCam decides. It then shifts the framing screen point and bias of both cameras
 * according to the paddle's velocity. Reading useCloseCam also updates lastSleep, so that property
 * is not a pure query.
 */
using System;
using UnityEngine;
using Cinemachine;
using Random = UnityEngine.Random;


public class CameraController : MonoBehaviour
{
    public CinemachineVirtualCamera farCam;
    public CinemachineVirtualCamera closeCam;
    
    public float minDist;
    public float minDistDown;
    
    public float transitionInTime;
    public float transitionOutTime;
    
    public int activeCamPriority = 6;
    public int inactiveCamPriority = 5;
    
    public AnimationCurve adjustCurve;
    [Range(0, 50)]
    public float adjustVelocityMax;
    
    [Range(0, 1)]
    public float biasAdjustMax = 1;
    [Range(0, 0.5f)]
    public float softAdjustMax = 0.2f;
    

    public LayerMask layers;

    private GameController gc;
    private Transform paddle;
    private PaddleState paddleState;
    private Rigidbody2D body;
    private CinemachineVirtualCamera[] cameras;
    private CinemachineMixingCamera mixingCamera;
    /// <summary>
    /// Time.time of the latest frame on which the paddle's body was found sleeping; only the
    /// useCloseCam getter writes it.
    /// </summary>
    private float lastSleep;
    private float maxX;
    private float maxY;

    void Start()
    {
        gc = GameController.GetInstance();
        paddle = GameObject.FindWithTag("Paddle").transform;
        body = paddle.GetComponent<Rigidbody2D>();
        paddleState = paddle.GetComponent<PaddleState>();
        
        mixingCamera = GetComponent<CinemachineMixingCamera>();
        
        var farcamera = farCam.GetComponent<CinemachineVirtualCamera>();
        farcamera.Follow = paddle;
        var closecamera = closeCam.GetComponent<CinemachineVirtualCamera>();
        closecamera.Follow = paddle;
        
        cameras = new CinemachineVirtualCamera[]{farCam, closeCam};

        // If nothing is tagged CameraConfiner, camerabounds is null and none of the confiners
        // below are set.
        var camerabounds = GameObject.FindWithTag("CameraConfiner")?.GetComponent<PolygonCollider2D>();
        var farcamerabounds = GameObject.FindWithTag("FarConfiner")?.GetComponent<PolygonCollider2D>();
        
        // Without a FarConfiner object, the far camera and the lander cameras share the close
        // camera's bounds.
        if (farcamerabounds == null)
        {
            farcamerabounds = camerabounds;
        }

        if (camerabounds)
        {
            var confiner2d = closecamera.GetComponent<CinemachineConfiner>();
            confiner2d.m_BoundingShape2D = camerabounds;
            
            var confiner2dfar = farcamera.GetComponent<CinemachineConfiner>();
            confiner2dfar.m_BoundingShape2D = farcamerabounds;

            var finishlines = GameObject.FindGameObjectsWithTag("Finish");

            foreach (var finishline in finishlines)
            {
                // Looks for a direct child named "lander cam" under each finish line's parent; the
                // ?. skips parents that have no such child.
                var cameratrans = finishline.transform.parent.Find("lander cam");
                var confine = cameratrans?.GetComponent<CinemachineConfiner>();
                if (confine != null)
                {
                    confine.m_BoundingShape2D = farcamerabounds;
                }
            }
        }
    }

    void Update()
    {
        AdjustMixer();
        AdjustPositions();
    }

    /// <summary>
    /// FORCE_CLOSE_CAM always wins. Otherwise the far view is kept for 3 seconds after the body was
    /// last seen asleep, and for as long as it sleeps. After that, the close view is chosen if any
    /// collider in layers lies within minDist of the paddle or within minDistDown straight below
    /// it. Example: the body sleeps until t=10 and wakes at t=10.02; nearby ground cannot select
    /// the close view before t≈13.02.
    /// </summary>
    private bool useCloseCam
    {
        get
        {
            var insideTest = Physics2D.OverlapCircleAll(paddle.transform.position, minDist, layers).Length > 0;
            var hitTest = Physics2D.Raycast(paddle.transform.position, Vector2.down, minDistDown, layers).collider != null;
            var isSleeping = body.IsSleeping();
            // Stays at 5 while the body sleeps, which is above the 3-second limit; the result is
            // still false because of !isSleeping.
            var timeSinceLastSleep = 5f;
            if (isSleeping)
            {
                lastSleep = Time.time;
            }
            else
            {
                timeSinceLastSleep = Time.time - lastSleep;
            }

            if (paddleState.FORCE_CLOSE_CAM)
            {
                return true;
            }
            
            if (timeSinceLastSleep < 3)
            {
                return false;
            }

            return !isSleeping &&
                   (insideTest || hitTest);
        }
    }

    void AdjustMixer()
    {
        if (useCloseCam)
        {
            // A full 0-to-1 blend takes transitionInTime seconds. Example: 0.5 s at 60 fps moves
            // each weight by 1/30 per frame, so it takes 15 frames. Clamp01 keeps both weights
            // inside 0..1.
            var amount = Time.deltaTime / transitionInTime;
            mixingCamera.m_Weight1 = Mathf.Clamp01(mixingCamera.m_Weight1 - amount);
            mixingCamera.m_Weight0 = Mathf.Clamp01(mixingCamera.m_Weight0 + amount);
        }
        else
        {
            var amount = Time.deltaTime / transitionOutTime;
            mixingCamera.m_Weight0 = Mathf.Clamp01(mixingCamera.m_Weight0 - amount);
            mixingCamera.m_Weight1 = Mathf.Clamp01(mixingCamera.m_Weight1 + amount);
        }
    }

    /// <summary>
    /// Gives activeCamPriority to the camera useCloseCam picks and inactiveCamPriority to the
    /// other; like the mixer, it updates lastSleep as it reads.
    /// </summary>
    void AdjustPriorities()
    {
        if (useCloseCam)
        {
            closeCam.Priority = activeCamPriority;
            farCam.Priority = inactiveCamPriority;
        }
        else
        {
            farCam.Priority = activeCamPriority;
            closeCam.Priority = inactiveCamPriority;
        }
    }
    
    void AdjustPositions()
    {
        var velocity = body.velocity;

        float xAdj, yAdj;
        {
            // Each velocity component is divided by adjustVelocityMax, made positive, clamped to
            // 0..1 and passed through adjustCurve, and then the sign is restored. Example: max 20,
            // velocity.x = -10 gives 0.5, so xAdj = -0.5 if the curve is linear.
            var xamount = adjustCurve.Evaluate(Mathf.Clamp01(Mathf.Abs(velocity.x / adjustVelocityMax)));
            xAdj = velocity.x < 0 ? (-xamount) : xamount;
            
            var yamount = adjustCurve.Evaluate(Mathf.Clamp01(Mathf.Abs(velocity.y / adjustVelocityMax)));
            yAdj = velocity.y < 0 ? (-yamount) : yamount;

        }
        
        // Only the X offset is negated. Example: xAdj -0.5, yAdj 0.5 and softAdjustMax 0.2 give
        // ScreenX 0.6 and ScreenY 0.6; with biasAdjustMax 1, both BiasX and BiasY come out at
        // -0.25.
        var soft_screenX = -xAdj * softAdjustMax;
        var soft_screenY = yAdj * softAdjustMax;

        if (velocity.x > maxX)
        {
            maxX = velocity.x;
        }

        if (velocity.y > maxY)
        {
            maxY = velocity.y;
        }

        foreach (var cam in cameras)
        {
            // Each camera must use a Framing Transposer body, or this lookup returns null.
            var transposer = cam.GetCinemachineComponent<CinemachineFramingTransposer>();
            
            transposer.m_ScreenX = 0.5f + soft_screenX;
            transposer.m_ScreenY = 0.5f + soft_screenY;
            
            
            transposer.m_BiasX = xAdj * biasAdjustMax / 2;
            transposer.m_BiasY = yAdj * biasAdjustMax / -2;
        }
    }
}
