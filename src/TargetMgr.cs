/*
 * Scripts the whole shooting sequence. It opens with timed sounds and a camera move, then runs a
 * fixed series of waves in which generators spawn targets after short random delays. Each wave
 * waits until the static Game_Mgr.hitCount passes a threshold, resets it to zero and continues.
 * Camera moves and music changes separate the groups. The run ends by locking controls, showing
 * the clear text and calling Game_Mgr.Clear. Initialize must run before StartMainStages, since
 * only Initialize resolves cleartext.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static TargetGenerator;

public class TargetMgr : MonoBehaviour
{
    [SerializeField]
    TargetGenerator[] targetGenerators, targetGenerators2, targetGenerators3, targetGenerators4;
    /// <summary>
    /// These are created with new and belong to no object, so they compare equal to null and the
    /// checks below replace them with the player's components.
    /// </summary>
    CameraFocusONTarget CameraFocusONTarget = new CameraFocusONTarget();
    CameraMove cameraMove = new CameraMove();
    ClearText cleartext = new ClearText();

    [SerializeField]
    private TargetGenerator[] LookPoints;
    [SerializeField]
    private TargetGenerator[] OpeningLookPoints;
    [SerializeField]
    private GameObject grenade;
    [SerializeField]
    CarDoorOpen carDoor;

    public void Initialize()
    {
        // All three lookups use the object tagged Charactor, so its focus component's object is
        // the player that spawned enemies aim at.
        if (CameraFocusONTarget == null)
            CameraFocusONTarget = GameObject.FindGameObjectWithTag("Charactor").GetComponent<CameraFocusONTarget>();
        if (cameraMove == null)
            cameraMove = GameObject.FindGameObjectWithTag("Charactor").GetComponent<CameraMove>();
        if (cleartext == null)
            cleartext = GameObject.FindGameObjectWithTag("Charactor").GetComponent<ClearText>();
        // The player starts knocked out; Opening ends the knock-out after its sound sequence.
        cleartext.SetActive(false);
        cameraMove.GetComponent<GetDamage>().KnockOut();
        StartCoroutine(Opening());

    }
    IEnumerator Opening()
    {
        BackgroundMusic.Instance.Play_Music(BackgroundMusic.Music_SOUND.Ambient);
        SoundMgr.Instance.Play_Eftsound2(SoundMgr.eEFT_SOUND2.eEFT_SOUND_POLICESIREN);
        // Realtime waits ignore Time.timeScale; the three waits add up to 7 seconds before the car
        // door sound.
        yield return new WaitForSecondsRealtime(2f);
        SoundMgr.Instance.Play_Eftsound3(SoundMgr.eEFT_SOUND3.eEFT_SOUND_CARMOVING);
        yield return new WaitForSecondsRealtime(2f);
        SoundMgr.Instance.Play_Eftsound3(SoundMgr.eEFT_SOUND3.eEFT_SOUND_CARDRIFT);
        yield return new WaitForSecondsRealtime(3f);
        SoundMgr.Instance.Play_Eftsound3(SoundMgr.eEFT_SOUND3.eEFT_SOUND_CARDOOR_OPEN);
        cameraMove.GetComponent<GetDamage>().EndKnockOut();
        cameraMove.MovingCam(2);
        // This loop waits only if isMoving is already true here; if it is still false, the loop
        // ends at once.
        while (Game_Mgr.isMoving) {
            yield return null;
        }
        // The opening look point gets the focus component, so the camera is aimed at it.
        OpeningLookPoints[0].GenerateTarget(CameraFocusONTarget,10);
        Game_Mgr.Instance.catStartMove.ActiveCar();
    }

    public void StartMainStages()
    {
        // Unlike Initialize, this does not resolve cleartext, which the end of StageStart uses.
        grenade.SetActive(false);
        if (CameraFocusONTarget == null)
            CameraFocusONTarget = GameObject.FindGameObjectWithTag("Charactor").GetComponent<CameraFocusONTarget>();
        if (cameraMove == null)
            cameraMove = GameObject.FindGameObjectWithTag("Charactor").GetComponent<CameraMove>();

        StartCoroutine(StageStart());
    }

    public void StopStage()
    {
        // Stops Opening and StageStart on this manager only; targets already spawned keep their
        // own coroutines.
        StopAllCoroutines();
    }

    IEnumerator StageStart()
    {
        // Random.Range with floats includes both ends, so this gap is between 1.2 and 1.8 seconds.
        yield return new WaitForSecondsRealtime(Random.Range(1.2f, 1.8f));
        targetGenerators[0].GenerateTarget(CameraFocusONTarget, 10);


        yield return new WaitForSecondsRealtime(Random.Range(1.2f, 1.8f));

        targetGenerators[1].GenerateTarget(CameraFocusONTarget, 10);

        yield return new WaitForSecondsRealtime(Random.Range(0.8f, 1.2f));
        targetGenerators[3].GenerateTarget(CameraFocusONTarget, 10);

        yield return new WaitForSecondsRealtime(Random.Range(1.2f, 1.8f));

        targetGenerators[2].GenerateTarget(CameraFocusONTarget, 10);

        yield return new WaitForSecondsRealtime(Random.Range(0.8f, 1.2f));
        targetGenerators[4].GenerateTarget(CameraFocusONTarget, 10);


        // hitCount <= 4 means the wave continues after the fifth enemy hit. Hostage hits never
        // raise hitCount, so they do not count.
        while (Game_Mgr.hitCount <= 4)
        {
            
            yield return null;
        }
        // Because the count resets after each threshold, hits on targets left over from an earlier
        // wave count toward the next one.
        Game_Mgr.hitCount = 0;
        yield return new WaitForSecondsRealtime(Random.Range(1.2f, 1.8f));
        targetGenerators[5].GenerateTarget(CameraFocusONTarget, 10);


        yield return new WaitForSecondsRealtime(Random.Range(1.2f, 1.5f));
        targetGenerators[6].GenerateTarget(CameraFocusONTarget, 10);

        // Needs two more enemy hits.
        while (Game_Mgr.hitCount <= 1)
        {
            yield return null;
        }
        Game_Mgr.hitCount = 0;
        // Only this move is awaited; MovingCam(1) starts as soon as it ends, and the stage does
        // not wait for that second move.
        cameraMove.MovingCam(5);
        while (Game_Mgr.isMoving)
        {
            yield return null;
        }
        cameraMove.MovingCam(1);
        BackgroundMusic.Instance.Play_Music(BackgroundMusic.Music_SOUND.Intensity_1);

        yield return new WaitForSecondsRealtime(Random.Range(0.8f, 1.2f));

        targetGenerators2[0].GenerateTarget(CameraFocusONTarget, 10);

        yield return new WaitForSecondsRealtime(Random.Range(2f, 2.5f));
        targetGenerators2[1].GenerateTarget(CameraFocusONTarget, 10);
        yield return new WaitForSecondsRealtime(Random.Range(0f, 0.5f));
        // This spawn comes at most half a second after index 1, so the two targets appear almost
        // together.
        targetGenerators2[4].GenerateTarget(CameraFocusONTarget, 10);

        while (Game_Mgr.hitCount <= 2)
        {
            
            yield return null;
        }
        Game_Mgr.hitCount = 0;

        yield return new WaitForSecondsRealtime(Random.Range(0.8f, 1.2f));
        targetGenerators2[2].GenerateTarget(CameraFocusONTarget, 10);
        yield return new WaitForSecondsRealtime(Random.Range(1.5f, 1.8f));
        targetGenerators2[3].GenerateTarget(CameraFocusONTarget, 10);


        while (Game_Mgr.hitCount <= 1)
        {
            
            yield return null;
        }
        Game_Mgr.hitCount = 0;
        yield return new WaitForSecondsRealtime(Random.Range(0.8f, 1.2f));
        targetGenerators2[5].GenerateTarget(CameraFocusONTarget, 10);
        yield return new WaitForSecondsRealtime(Random.Range(0.8f, 1.2f));
        targetGenerators2[6].GenerateTarget(CameraFocusONTarget, 10);

        while (Game_Mgr.hitCount <= 1)
        {
            
            yield return null;
        }
        Game_Mgr.hitCount = 0;
        yield return new WaitForSecondsRealtime(Random.Range(0f, 1.2f));
        // Index 4 is used a second time; each call spawns again from the same generator.
        targetGenerators2[4].GenerateTarget(CameraFocusONTarget, 10);
        yield return new WaitForSecondsRealtime(Random.Range(2f, 2.1f));
        targetGenerators2[8].GenerateTarget(CameraFocusONTarget, 10);
        yield return new WaitForSecondsRealtime(Random.Range(0f, 0.5f));
        targetGenerators2[7].GenerateTarget(CameraFocusONTarget, 10);

        while (Game_Mgr.hitCount <= 2)
        {
            
            yield return null;
        }
        Game_Mgr.hitCount = 0;
        // This camera move is not awaited; spawning resumes after the next short delay whether or
        // not the move has finished.
        cameraMove.MovingCam(5);

        BackgroundMusic.Instance.Play_Music(BackgroundMusic.Music_SOUND.Intensity_2);
        yield return new WaitForSecondsRealtime(Random.Range(0.8f, 1.2f));
        targetGenerators3[0].GenerateTarget(CameraFocusONTarget, 10);

        // Fixed 0.2 second gaps bring three targets up in quick succession.
        yield return new WaitForSecondsRealtime(0.2f);
        targetGenerators3[7].GenerateTarget(CameraFocusONTarget, 10);
        yield return new WaitForSecondsRealtime(0.2f);
        targetGenerators3[1].GenerateTarget(CameraFocusONTarget, 10);
        yield return new WaitForSecondsRealtime(Random.Range(2f, 2.2f));
        targetGenerators3[2].GenerateTarget(CameraFocusONTarget, 10);



        while (Game_Mgr.hitCount <= 2)
        {
            
            yield return null;
        }
        Game_Mgr.hitCount = 0;
        yield return new WaitForSecondsRealtime(Random.Range(0.8f, 1.2f));
        targetGenerators3[3].GenerateTarget(CameraFocusONTarget, 10);
        yield return new WaitForSecondsRealtime(Random.Range(0.8f, 1.2f));
        // Four targets spawn in this group, but three enemy hits end it.
        targetGenerators3[8].GenerateTarget(CameraFocusONTarget, 10);

        yield return new WaitForSecondsRealtime(Random.Range(0.8f, 1.2f));
        targetGenerators3[4].GenerateTarget(CameraFocusONTarget, 10);
        yield return new WaitForSecondsRealtime(Random.Range(0.8f, 1.2f));
        targetGenerators3[5].GenerateTarget(CameraFocusONTarget, 10);

        while (Game_Mgr.hitCount <= 2)
        {
            
            yield return null;
        }
        Game_Mgr.hitCount = 0;
        yield return new WaitForSecondsRealtime(Random.Range(0.8f, 1.2f));
        targetGenerators3[6].GenerateTarget(CameraFocusONTarget, 10);

        // hitCount <= 0 needs a single hit.
        while (Game_Mgr.hitCount <= 0)
        {
            
            yield return null;
        }
        Game_Mgr.hitCount = 0;
        cameraMove.MovingCam(4);
        // The look point is generated while the camera moves; the wait below holds the next group
        // until the move ends.
        LookPoints[0].GenerateTarget(CameraFocusONTarget, 10);

        while (Game_Mgr.isMoving)
        {
            yield return null;
        }
        BackgroundMusic.Instance.Play_Music(BackgroundMusic.Music_SOUND.Intensity_3);
        targetGenerators4[0].GenerateTarget(CameraFocusONTarget, 10);

        yield return new WaitForSecondsRealtime(Random.Range(0f, 0.5f));
        targetGenerators4[1].GenerateTarget(CameraFocusONTarget, 10);

        yield return new WaitForSecondsRealtime(Random.Range(0f, 0.5f));
        targetGenerators4[2].GenerateTarget(CameraFocusONTarget, 10);

        while (Game_Mgr.hitCount <= 2)
        {
            
            yield return null;
        }
        Game_Mgr.hitCount = 0;

        targetGenerators4[4].GenerateTarget(CameraFocusONTarget, 10);
        yield return new WaitForSecondsRealtime(Random.Range(0.2f, 0.4f));
        targetGenerators4[5].GenerateTarget(CameraFocusONTarget, 10);

        while (Game_Mgr.hitCount <= 1)
        {
            
            yield return null;
        }
        Game_Mgr.hitCount = 0;

        targetGenerators4[7].GenerateTarget(CameraFocusONTarget, 10);
        yield return new WaitForSecondsRealtime(Random.Range(0.5f, 0.8f));
        targetGenerators4[6].GenerateTarget(CameraFocusONTarget, 10);

        while (Game_Mgr.hitCount <= 1)
        {
            
            yield return null;
        }
        Game_Mgr.hitCount = 0;

        yield return new WaitForSecondsRealtime(Random.Range(0.3f, 0.7f));
        targetGenerators4[10].GenerateTarget(CameraFocusONTarget, 10);

        yield return new WaitForSecondsRealtime(1.5f);
        // Indices 9 and 8 spawn in the same frame.
        targetGenerators4[9].GenerateTarget(CameraFocusONTarget, 10);
        targetGenerators4[8].GenerateTarget(CameraFocusONTarget, 10);

        while (Game_Mgr.hitCount <= 1)
        {
            
            yield return null;
        }
        Game_Mgr.hitCount = 0;

        // Controls are locked before the clear sequence: 0.5 s, then the clear text, 1 s, the
        // knock-out, 1 s, then Game_Mgr.Clear.
        Game_Mgr.Instance.RestrictPlayerControll(true);
        SoundMgr.Instance.Play_Eftsound3(SoundMgr.eEFT_SOUND3.eEFT_SOUND_Ping);
        BackgroundMusic.Instance.Play_Music(BackgroundMusic.Music_SOUND.Ambient);
        yield return new WaitForSecondsRealtime(0.5f);

        cleartext.SetActive(true);
        yield return new WaitForSecondsRealtime(1f);
        cameraMove.GetComponent<GetDamage>().StartKnockOut();
        yield return new WaitForSecondsRealtime(1f);
        Game_Mgr.Instance.Clear();
    }
}
