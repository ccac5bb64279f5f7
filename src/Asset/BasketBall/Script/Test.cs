/*
 * Caches the animator hashes for the "Idle", "TakeAim" and "Shoot" triggers and offers one method
 * per trigger on the Animator found in Awake. The On methods need Start to have run first, because
 * the hashes are zero until then. The animator field is static, so every Test instance drives the
 * Animator of the one that ran Awake last.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public static Test Instance;

    private static Animator thisAnimator;

    int Idle;
    int takeAim;
    int Shoot;

    void Awake()
    {

        Instance = this;
        thisAnimator = GetComponent<Animator>();
    }
    // Use this for initialization
    void Start()
    {
        Idle = Animator.StringToHash("Idle");
        takeAim = Animator.StringToHash("TakeAim");
        Shoot = Animator.StringToHash("Shoot");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnIdle()
    {
        thisAnimator.SetTrigger(Idle);
    }

    public void OnTakeAim()
    {
        thisAnimator.SetTrigger(takeAim);
    }

    public void OnShoot()
    {
        thisAnimator.SetTrigger(Shoot);
    }
}
