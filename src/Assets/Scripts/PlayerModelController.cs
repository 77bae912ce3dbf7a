/*
 * Sets up a legacy Animation component for the player model in Awake, and offers methods that play
 * or pick its clips. Awake gathers jump and crouch clips by name prefix and gives each state a
 * layer, so that higher-layer actions override the base run. It also registers weapon and hit
 * clips a second time under "Run" names, each limited by a mixing transform to one bone subtree,
 * and adds timed animation events. Those events call the private On* methods by name, and those
 * methods raise static events shared by every instance. Call SetCrouchAnimations before reading
 * the Crouch properties.
 */
using System;
using System.Linq;
using UnityEngine;

public class PlayerModelController : MonoBehaviour
{
    /// <summary>
    /// These events are static, so subscribers hear them from every PlayerModelController. Each is
    /// raised only through its On* method, which an animation event added in Awake calls.
    /// </summary>
    public static event Action LegOnGround;
    public static event Action DetachMagazine;
    public static event Action ThrowMagazine;
    public static event Action GetMagazine;
    public static event Action AttachMagazine;
    public static event Action Shot;

    public const string Run                         = "Run";
    /// <summary>
    /// Frames of the Run clip where each foot lands. Awake divides them by the clip's frame rate to
    /// get event times; for example, frame 6 at 30 fps fires at 0.2 s and frame 18 at 0.6 s.
    /// </summary>
    private const int LeftLegOnGroundFrame          = 6;
    private const int RightLegOnGroundFrame         = 18;
    public const string Stumble                     = "Stumble";
    public const string StumbleFall                 = "StumbleFall";
    public const string FallBack                    = "FallBack";
    public const string Lie                         = "Lie";
    public const string SlideLeft                   = "SlideLeft";
    public const string SlideRight                  = "SlideRight";
    public const string Stumle                      = "Stumle";
    public const string FallDown                    = "FallDown";
    public const string FallDownLoop                = "FallDownLoop";
    public const string Hit                         = "Hit";
    public const string RunHit                      = "RunHit";
    public const string FreeFall                    = "FreeFall";
    public const string Slide                       = "Slide";
    public const string Swim                        = "Swim";
    public const string RunWithItem                 = "TorchRun";
    public const string ThrowItem                   = "TorchThrow";

    /// <summary>
    /// Each private constant names an imported clip. Its public Run-prefixed twin names a copy that
    /// Awake adds from that clip, limited to part of the skeleton so it can play over the run.
    /// </summary>
    private const string ShotgunRun                 = "ShotgunRun";
    public const string RunShotgunRun               = "RunShotgunRun";
    private const string ShotgunOut                 = "ShotgunOut";
    public const string RunShotgunOut               = "RunShotgunOut";
    private const string ShotgunShoot               = "ShotgunShoot";
    public const string RunShotgunShoot             = "RunShotgunShoot";


    private const string MacheteSlashRightToLeft    = "MacheteSlashRightToLeft";
    public const string RunMacheteSlashRightToLeft  = "RunMacheteSlashRightToLeft";
    private const string MacheteSlashLeftToRight    = "MacheteSlashLeftToRight";
    public const string RunMacheteSlashLeftToRight  = "RunMacheteSlashLeftToRight";
    private const string MacheteSlashMiddle         = "MacheteSlashMiddle";
    public const string RunMacheteSlashMiddle       = "RunMacheteSlashMiddle";

    private const string HandgunGetPut              = "HandgunGet(Put)";
    public const string RunHandgunGetPut            = "RunHandgunGet(Put)";
    private const string HandgunShoot               = "HandgunShoot";
    public const string RunHandgunShoot             = "RunHandgunShoot";
    /// <summary>
    /// The handgun reload copy is made from the clip named HandgunReload2.
    /// </summary>
    private const string HandgunReload              = "HandgunReload2";
    public const string RunHandgunReload            = "RunHandgunReload";

    private const string ShotgunReload              = "ShotgunReload";
    public const string RunShotgunReload            = "RunShotgunReload";

    private const string GrenadeLauncherReload      = "GrenadeLauncherReload";
    public const string RunGrenadeLauncherReload    = "RunGrenadeLauncherReload";
    private const string GrenadeLauncherShoot       = "GrenadeLauncherShoot";
    public const string RunGrenadeLauncherShoot     = "RunGrenadeLauncherShoot";
    private const string GrenadeLauncherRun         = "GrenadeLauncherRun";
    public const string RunGrenadeLauncherRun       = "RunGrenadeLauncherRun";

    /// <summary>
    /// Null until SetCrouchAnimations picks a set; each call replaces all three together.
    /// </summary>
    public string               CrouchBegin         { get; private set; }
    public string               CrouchLoop          { get; private set; }
    public string               CrouchEnd           { get; private set; }

    /// <summary>
    /// Hierarchy paths under the model root, used as mixing-transform roots. Both clavicles sit
    /// below Neck, so a Neck mix covers both arms as well as everything else under it.
    /// </summary>
    private const string        Spine               = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1";
    private const string        RightHand           = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 R Clavicle";
    private const string        LeftHand            = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 L Clavicle";
    private const string        Neck                = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck";

    /// <summary>
    /// Filled in Awake. The three crouch arrays are paired by index, so entry i of each must belong
    /// to the same crouch variant, which depends on the order in which the component enumerates its
    /// states.
    /// </summary>
    public string[]             Jumps;
    private string[]            _crouchBegins;
    private string[]            _crouchLoops;
    private string[]            _crouchEnds;
    private int                 _crouchesCount;

    /// <summary>
    /// Invoked by name from the Run clip's events. The null check skips raising the event when
    /// nothing is subscribed.
    /// </summary>
    private void OnLegOnGround()
    {
        if (LegOnGround != null)
            LegOnGround();
    }

    /// <summary>
    /// Fires at frame 6 of the grenade launcher reload; the throw, get and attach handlers follow
    /// at frames 13, 17 and 31, in that order.
    /// </summary>
    private void OnDetachMagazine()
    {
        if (DetachMagazine != null)
            DetachMagazine();
    }

    private void OnThrowMagazine()
    {
        if (ThrowMagazine != null)
            ThrowMagazine();
    }

    private void OnGetMagazine()
    {
        if (GetMagazine != null)
            GetMagazine();
    }

    private void OnAttachMagazine()
    {
        if (AttachMagazine != null)
            AttachMagazine();
    }

    /// <summary>
    /// Fired by the shoot clips: shotgun at frame 1, handgun at frame 2, grenade launcher at frame
    /// 1.
    /// </summary>
    private void OnShot()
    {
        if (Shot != null)
            Shot();
    }

    private void Awake()
    {
        Transform spine             = transform.Find(Spine);
        Transform rightHand         = transform.Find(RightHand);
        Transform leftHand          = transform.Find(LeftHand);
        Transform neck              = transform.Find(Neck);

        Jumps                       = GetAnimations("Jump");
        _crouchBegins               = GetAnimations("CrouchBegin");
        _crouchLoops                = GetAnimations("CrouchLoop");
        _crouchEnds                 = GetAnimations("CrouchEnd");
        // The number of crouch begins sets the count. The check below makes sure the loops and
        // ends match, so SetCrouchAnimations can index all three arrays with one index.
        _crouchesCount              = _crouchBegins.Length;
        
        if (_crouchesCount != _crouchLoops.Length || _crouchesCount != _crouchEnds.Length)
            throw new InvalidOperationException("Invalid count of crouch related animations");

        // Layer 0 is the base. Higher layers take weight first, so stumble and swim (layer 4) and
        // attacks (layer 5) override running where their bones overlap.
        animation[Run].layer                                = 0;
        animation[Run].clip.AddEvent(new AnimationEvent     { time = (float) LeftLegOnGroundFrame / animation[Run].clip.frameRate,  functionName    = "OnLegOnGround", stringParameter = "Left" });
        animation[Run].clip.AddEvent(new AnimationEvent     { time = (float) RightLegOnGroundFrame / animation[Run].clip.frameRate, functionName    = "OnLegOnGround", stringParameter = "Right" });

        foreach (string jump in Jumps)
            animation[jump].layer                           = 0;

        // Every crouch state goes on layer 0, alongside Run and the jumps.
        for (int i = 0; i < _crouchesCount; i++)
        {
            AnimationState begin                        = animation[_crouchBegins[i]];
            int layer                                   = 0;		
            animation[_crouchLoops[i]].layer            = layer;
            animation[_crouchEnds[i]].layer             =
            begin.layer                                 = layer;
        }
        
        animation[Stumble].layer                        = 4;
        animation[SlideLeft].layer                      =
        animation[SlideRight].layer                     = 4;
        
        animation[FreeFall].layer                       =
        animation[Slide].layer                          = 1;
        animation[Swim].layer                           = 4;

        // AddClip registers the same clip under a second name. The Spine1 mixing transform limits
        // that state to the upper body, so the slash plays over the legs' run, and WrapMode.Once
        // stops it after one pass.
        animation.AddClip(animation[MacheteSlashRightToLeft].clip, RunMacheteSlashRightToLeft);
        animation[RunMacheteSlashRightToLeft].AddMixingTransform(spine);
        animation[RunMacheteSlashRightToLeft].layer     = 5;
        animation[RunMacheteSlashRightToLeft].wrapMode  = WrapMode.Once;
        animation.AddClip(animation[MacheteSlashLeftToRight].clip, RunMacheteSlashLeftToRight);
        animation[RunMacheteSlashLeftToRight].AddMixingTransform(spine);
        animation[RunMacheteSlashLeftToRight].layer     = 5;
        animation[RunMacheteSlashLeftToRight].wrapMode  = WrapMode.Once;
        animation.AddClip(animation[MacheteSlashMiddle].clip, RunMacheteSlashMiddle);
        animation[RunMacheteSlashMiddle].AddMixingTransform(spine);
        animation[RunMacheteSlashMiddle].layer          = 5;
        animation[RunMacheteSlashMiddle].wrapMode       = WrapMode.Once;

        animation.AddClip(animation[ShotgunOut].clip, RunShotgunOut);
        animation[RunShotgunOut].AddMixingTransform(spine);
        animation[RunShotgunOut].layer                  = 3;
        animation[RunShotgunOut].wrapMode               = WrapMode.Once;
        // Looping upper-body carry pose on layer 2. It sits beneath the shotgun out, reload and
        // shoot states on layers 3 and 5.
        animation.AddClip(animation[ShotgunRun].clip, RunShotgunRun);
        animation[RunShotgunRun].AddMixingTransform(spine);
        animation[RunShotgunRun].layer                  = 2;
        animation[RunShotgunRun].wrapMode               = WrapMode.Loop;
        animation.AddClip(animation[ShotgunShoot].clip, RunShotgunShoot);
        animation[RunShotgunShoot].AddMixingTransform(spine);
        animation[RunShotgunShoot].layer                = 5;
        animation[RunShotgunShoot].wrapMode             = WrapMode.Once;
        // Shot is raised one frame into the shoot clip.
        animation[RunShotgunShoot].clip.AddEvent(new AnimationEvent { time = (float) 1 / animation[RunShotgunShoot].clip.frameRate, functionName = "OnShot" });

        animation.AddClip(animation[ShotgunReload].clip, RunShotgunReload);
        // The mix starts at the right clavicle, so only the right arm follows this reload.
        animation[RunShotgunReload].AddMixingTransform(rightHand);
        animation[RunShotgunReload].layer               = 3;
        animation[RunShotgunReload].wrapMode            = WrapMode.Once;

        animation.AddClip(animation[HandgunShoot].clip, RunHandgunShoot);
        animation[RunHandgunShoot].AddMixingTransform(rightHand);
        animation[RunHandgunShoot].layer                = 5;
        animation[RunHandgunShoot].wrapMode             = WrapMode.Once;
        animation[RunHandgunShoot].clip.AddEvent(new AnimationEvent { time = (float) 2 / animation[RunHandgunShoot].clip.frameRate, functionName = "OnShot" });
        animation.AddClip(animation[HandgunGetPut].clip, RunHandgunGetPut);
        animation[RunHandgunGetPut].AddMixingTransform(rightHand);
        animation[RunHandgunGetPut].layer               = 3;
        animation[RunHandgunGetPut].wrapMode            = WrapMode.Once;
        animation.AddClip(animation[HandgunReload].clip, RunHandgunReload);
        animation[RunHandgunReload].AddMixingTransform(rightHand);
        animation[RunHandgunReload].layer               = 3;
        animation[RunHandgunReload].wrapMode            = WrapMode.Once;
    
        animation.AddClip(animation[GrenadeLauncherReload].clip, RunGrenadeLauncherReload);
        // Mixing from Neck covers both clavicles, so the magazine swap drives both arms.
        animation[RunGrenadeLauncherReload].AddMixingTransform(neck);
        animation[RunGrenadeLauncherReload].layer       = 5;
        animation[RunGrenadeLauncherReload].wrapMode    = WrapMode.Once;
        // Event times use the source clip's frame rate; the copy was added from that same clip.
        animation[RunGrenadeLauncherReload].clip.AddEvent(new AnimationEvent { time = (float) 6  / animation[GrenadeLauncherReload].clip.frameRate, functionName = "OnDetachMagazine" });
        animation[RunGrenadeLauncherReload].clip.AddEvent(new AnimationEvent { time = (float) 13 / animation[GrenadeLauncherReload].clip.frameRate, functionName = "OnThrowMagazine" });
        animation[RunGrenadeLauncherReload].clip.AddEvent(new AnimationEvent { time = (float) 17 / animation[GrenadeLauncherReload].clip.frameRate, functionName = "OnGetMagazine" });
        animation[RunGrenadeLauncherReload].clip.AddEvent(new AnimationEvent { time = (float) 31 / animation[GrenadeLauncherReload].clip.frameRate, functionName = "OnAttachMagazine" });
        animation.AddClip(animation[GrenadeLauncherShoot].clip, RunGrenadeLauncherShoot);
        animation[RunGrenadeLauncherShoot].AddMixingTransform(spine);
        animation[RunGrenadeLauncherShoot].layer        = 5;
        animation[RunGrenadeLauncherShoot].wrapMode     = WrapMode.Once;
        animation[RunGrenadeLauncherShoot].clip.AddEvent(new AnimationEvent { time = (float) 1  / animation[RunGrenadeLauncherShoot].clip.frameRate, functionName = "OnShot" });
        animation.AddClip(animation[GrenadeLauncherRun].clip, RunGrenadeLauncherRun);
        animation[RunGrenadeLauncherRun].AddMixingTransform(spine);
        // Looping on layer 1, so weapon states on higher layers override it where their bones
        // overlap.
        animation[RunGrenadeLauncherRun].layer          = 1;
        animation[RunGrenadeLauncherRun].wrapMode       = WrapMode.Loop;
        
        animation.AddClip(animation[Hit].clip, RunHit);
        animation[RunHit].AddMixingTransform(spine);
        animation[RunHit].layer                         = 3;
        animation[RunHit].wrapMode                      = WrapMode.Once;
        
        // The torch run state already exists. It only gets the spine mix and layer 1, so it
        // overlays Run in PlayRunWithItem.
        animation[RunWithItem].AddMixingTransform(spine);
        animation[RunWithItem].layer                    = 1;
    }
    
    /// <summary>
    /// The lengths returned by the play methods are clip lengths and do not reflect a speed set
    /// here.
    /// </summary>
    public void             SetAnimationSpeed(string animationName, float speed)
    {
        animation[animationName].speed                  = speed;
    }
    
    /// <summary>
    /// Matches by prefix, ignoring case; for example, key "Jump" picks both "Jump1" and "jumpHigh".
    /// Returns an empty array if nothing matches.
    /// </summary>
    private string[] GetAnimations(string key)
    {
        return animation.Cast<AnimationState>().Where(a => a.name.StartsWith(key, StringComparison.InvariantCultureIgnoreCase)).Select(a => a.name).ToArray();
    }
    
	/// <summary>
	/// Returns the chosen clip's length in seconds, so the caller knows when the jump animation
	/// ends.
	/// </summary>
	public float PlayRandomJump()
	{
		string jump                                     = Jumps.GetRandomItem();
		animation.CrossFade(jump);
		return animation[jump].length;
	}	
	
    public float            SetCrouchAnimations()
    {
        // The integer Range excludes its upper bound, so idx runs from 0 to _crouchesCount-1. With
        // no crouch clips, the indexing below throws.
        int idx                                         = UnityEngine.Random.Range(0, _crouchesCount);
        
        CrouchBegin                                     = _crouchBegins[idx];
        CrouchLoop                                      = _crouchLoops[idx];
        CrouchEnd                                       = _crouchEnds[idx];
        
        // Time until CrouchEnd should start; for example, a 0.4 s begin plus a 1.0 s loop returns
        // 1.4 s.
        return animation[CrouchBegin].length + animation[CrouchLoop].length;
    }
    
    /// <summary>
    /// True cross-fades into free fall. False fades its weight to 0 over Blend's default fade
    /// instead of cutting it, and leaves other states alone.
    /// </summary>
    public void PlayFreefall(bool state = true)
    {
        if (state)
            animation.CrossFade(FreeFall);
        else
            animation.Blend(FreeFall, 0);
    }

    /// <summary>
    /// Same on/off pattern as PlayFreefall.
    /// </summary>
    public void PlaySwim(bool state = true)
    {
        if (state)
            animation.CrossFade(Swim);
        else
            animation.Blend(Swim, 0);
    }

    public void PlaySlide(bool state = true)
    {
        if (state)
            animation.CrossFade(Slide);
        else
            animation.Blend(Slide, 0);
    }
    
    /// <summary>
    /// Play stops only states on the same layer, so Run (layer 0) and the torch run (layer 1) play
    /// together, with the torch run overriding Spine1 and below.
    /// </summary>
    public void PlayRunWithItem()
    {
        animation.Play(Run);
        animation.Play(RunWithItem);
    }   
 
    /// <summary>
    /// StopAll ends every other state during the 0.3 s fade. The queued Run starts once the throw
    /// finishes.
    /// </summary>
    public void PlayThrowItem()
    {
        animation.CrossFade(ThrowItem, 0.3f, PlayMode.StopAll);
        animation.CrossFadeQueued(Run);
    }   
}
