/*
 * Drives a car through the child transforms of movePoints. CarActive collects the points and
 * starts MoveSmoothPath, which lerps along each segment at Speed, steers the body and tire
 * objects, and rolls the body into turns. It then eases to a stop on the last segment. When
 * starter is set, the stop releases player control and starts the stage after one real-time
 * second.
 */
using System.Collections;
using UnityEngine;

public class CarMove : MonoBehaviour
{
    Rigidbody carRigid;

    delegate Vector3 move_delegate(Vector3 vector3, Vector3 pos, float speed);

    public GameObject movePoints;
    GameObject[] movePoint;
    public GameObject[] Tires;
    /// <summary>
    /// Waypoint count, taken from the child count of movePoints in CarActive.
    /// </summary>
    private int pointCount;
    public float Speed;
    public bool starter;          //이 차량이 클리어 차량인지 체크
    private float turnDuration = 0.2f; // 부드럽게 도는 시간

    // 설정
    float maxTiltAngle = 10f; // 최대 기울기 각도
    float tiltSmooth = 3f;    // 기울기 부드러움 정도

    /// <summary>
    /// Blended tilt angle; it is the roll while following the path and the pitch during SlowStop.
    /// </summary>
    private float currentTilt = 0f; // 현재 진행 중인 기울기

    /// <summary>
    /// Fills movePoint and pointCount, which the path coroutines read, so it must run before
    /// moving. Waypoint order is child order.
    /// </summary>
    public void CarActive()
    {
        carRigid = GetComponent<Rigidbody>();
        pointCount = movePoints.transform.childCount;
        movePoint = new GameObject[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            movePoint[i] = movePoints.transform.GetChild(i).gameObject;
        }
        StartMove();
    }
    
    /// <summary>
    /// Starts a new path coroutine without stopping any that is running.
    /// </summary>
    public void StartMove()
    {
        StartCoroutine(MoveSmoothPath());
    }

    /// <summary>
    /// Steers only the first two Tires entries; at 50 fps the factor 50*deltaTime reaches 1, so the
    /// tires practically snap to the heading.
    /// </summary>
    public void TireDirection(Quaternion targetRot)
    {
        Tires[0].transform.rotation = Quaternion.Slerp(Tires[0].transform.rotation, targetRot, 50 * Time.deltaTime);
        Tires[1].transform.rotation = Quaternion.Slerp(Tires[1].transform.rotation, targetRot, 50 * Time.deltaTime);
    }

    /// <summary>
    /// Alternative follower: chases each waypoint with SmoothDamp and advances when within 0.2
    /// units, then plays the drift sound and, for starter, starts the stage.
    /// </summary>
    IEnumerator Move()
    {
        int movecount = 0;
        Vector3 velocity = Vector3.zero;
        float smoothTime = 0f;

        while (movecount < pointCount)
        {
            Vector3 targetPos = movePoint[movecount].transform.position;
            // Uses the car's own height so only horizontal distance decides arrival.
            targetPos.y = transform.position.y;


            if (Vector3.Distance(transform.position, targetPos) < 0.2f)
            {
                movecount++;
            }
            else
            {
                transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, smoothTime, Speed);

                // 회전 보간
                Vector3 dir = (targetPos - transform.position);
                if (dir.sqrMagnitude > 0.01f)
                {
                    Quaternion targetRot = Quaternion.LookRotation(dir);
                    transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * 5f); // 회전도 부드럽게
                    TireDirection(targetRot);

                    //---------------------------------------------------------기울기 구현
                    // 회전 방향 기반 기울기 (좌우 기울어짐)
                    float tiltZ = -Mathf.Clamp(-Mathf.DeltaAngle(transform.eulerAngles.y, targetRot.eulerAngles.y), -maxTiltAngle, maxTiltAngle);
                    // tiltZ is the yaw still to turn, clamped to ±maxTiltAngle, e.g. 25 degrees
                    // left to turn gives 10. The roll eases toward it at tiltSmooth per second.
                    currentTilt = Mathf.Lerp(currentTilt, tiltZ, Time.deltaTime * tiltSmooth);
                    // 기울기 적용 (런타임 중에만 영향, 키프레임엔 저장되지 않음)
                    transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, currentTilt);
                    //----------------------------------------------
                }

                yield return null;
            }
        }

        SoundMgr.Instance.Play_Eftsound3(SoundMgr.eEFT_SOUND3.eEFT_SOUND_CARDRIFT);

        if (starter)
        {
            yield return new WaitForSecondsRealtime(1.0f);
            Game_Mgr.Instance.StartStage();
        }

    }

    IEnumerator MoveSmoothPath()
    {
        // Covers the segments up to waypoint pointCount-2 and leaves the last one to SlowStop, so
        // at least two waypoints are needed.
        for (int i = 0; i < pointCount - 2; i++)
        {
            // Waypoint heights are replaced by the car's height so travel stays level.
            Vector3 start = new Vector3(movePoint[i].transform.position.x, transform.position.y, movePoint[i].transform.position.z);
            Vector3 end = new Vector3(movePoint[i + 1].transform.position.x, transform.position.y, movePoint[i + 1].transform.position.z);

            float distance = Vector3.Distance(start, end);
            // Segment time comes from a constant Speed, e.g. 10 units at Speed 5 takes 2 s, and t
            // grows by deltaTime over that each frame.
            float duration = distance / Speed;
            float t = 0f;

            while (t < 1f)
            {
                t += Time.deltaTime / duration;
                // t can pass 1 on the last frame; Vector3.Lerp clamps it, so the car lands exactly
                // on the end point.
                transform.position = Vector3.Lerp(start, end, t);

                Quaternion targetRot = Quaternion.LookRotation(end - start);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * 5f);
                TireDirection(targetRot);

                // 기울기 보정
                float tiltZ = -Mathf.Clamp(-Mathf.DeltaAngle(transform.eulerAngles.y, targetRot.eulerAngles.y), -maxTiltAngle, maxTiltAngle);
                currentTilt = Mathf.Lerp(currentTilt, tiltZ, Time.deltaTime * tiltSmooth);
                // Rebuilds the rotation from the current yaw and pitch with the blended roll,
                // replacing the roll the Slerp produced.
                transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, currentTilt);

                yield return null;
            }
        }

        SoundMgr.Instance.Play_Eftsound3(SoundMgr.eEFT_SOUND3.eEFT_SOUND_CARDRIFT);

        // 마지막 구간에서 감속 + 정지하겠끔
        Vector3 lastStart = new Vector3(movePoint[pointCount - 2].transform.position.x, transform.position.y, movePoint[pointCount - 2].transform.position.z);
        Vector3 lastEnd = new Vector3(movePoint[pointCount - 1].transform.position.x, transform.position.y, movePoint[pointCount - 1].transform.position.z);
        // Waits for the deceleration to finish before releasing control or starting the stage.
        yield return StartCoroutine(SlowStop(lastStart, lastEnd));

        if (starter)
        {
            // Control is released first; the one-second wait that follows ignores Time.timeScale.
            Game_Mgr.Instance.RestrictPlayerControll(false);
            yield return new WaitForSecondsRealtime(1.0f);
            Game_Mgr.Instance.StartStage();
        }
    }

    IEnumerator SlowStop(Vector3 start, Vector3 end)
    {
        float distance = Vector3.Distance(start, end);
        float t = 0f;
        // Half speed doubles the base segment time, e.g. 6 units at Speed 6 takes 2 s.
        float decelDuration = distance / (Speed * 0.5f); // 감속 구간
        float forwardTilt = -3f; // 아래로 숙이기 (가속 느낌)

        bool tiltApplied = false;
        // Starts the stop with the nose pitched by forwardTilt, and the sign flips halfway
        // through.
        currentTilt = forwardTilt;
        while (t < 1f)
        {
            t += Time.deltaTime / decelDuration;

            // 감속: easeOutCubic
            float tt = 1f - Mathf.Pow(1f - t, 3);
            // With the cubic ease-out the car is already 87.5% of the way at t = 0.5, then creeps
            // to the end.
            transform.position = Vector3.Lerp(start, end, tt);

            Quaternion targetRot = Quaternion.LookRotation(end - start);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * 5f);
            TireDirection(targetRot);

            // 전체 감속 시간 기준으로 반반 나눠서 틸트 적용
            if (t > 0.5f && !tiltApplied)
            {
                currentTilt = -forwardTilt; // 0.5 지나면 틸트 반전
                tiltApplied = true;
            }

            // 틸트 목표 각도
            targetRot = Quaternion.Euler(currentTilt, transform.eulerAngles.y, transform.eulerAngles.z);

            // 부드럽게 회전 보간
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * 10f);

            yield return null;
        }

        // 정지 후 틸트 천천히 0으로 보정
        float restoreTiltDuration = 1f;
        // Starting at 0.2 of 1 s levels the pitch in about 0.8 s, jumping a fifth of the way on
        // the first frame.
        float elapsed = 0.2f;
        float fromTilt = currentTilt;
        while (elapsed < restoreTiltDuration)
        {
            elapsed += Time.deltaTime;
            currentTilt = Mathf.Lerp(fromTilt, 0f, elapsed / restoreTiltDuration);
            // Z is read from the current rotation, so any roll left from the path stays while the
            // pitch levels out.
            transform.rotation = Quaternion.Euler(currentTilt, transform.eulerAngles.y, transform.eulerAngles.z);
            yield return null;
        }

    }
}
