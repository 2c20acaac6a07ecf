using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

/**
**@brief 게임 메니저
**@brief 스테이지 관련 함수, 게임관리 함수들이 들어있다.
**/
public class Game_Mgr : MonoBehaviour
{
    public static Game_Mgr Instance = null;

    public static bool sceneLoaded = false; //Load완료 되었는지.
    public static bool noDamage = false;    //데미지 입지않음.
    public static bool isFirstPlay = false;
    public static bool bUISound = false;
    public static bool bSlide = false;
    public static bool bStopSlide = false;
    public static bool bDialog_Start = false;
    public static bool bDialog_End = false;

    public static bool bStopTimer = false;  //26홀 스테이지 타이머 멈춤

    public static bool clearAllBullet = false;  //총알 전부 없앰.

    public static bool PlayerControll = false;
    public static bool isMoving = false;
    public static bool isRotate = false;
    public static bool shieldON = false;
    public static int standby_camMoveCount = 6;
    public static int hitCount = 0;
    public static int Score = 0;        //점수 int형

    ///@brief 프리팹, 생성된 총알 리스트
    public static List<GameObject> BulletList = new List<GameObject>();
    ///@brief 프리팹, 생성된 종이 표적 리스트.
    public static List<GameObject> TargetPaperList = new List<GameObject>();

    ///@brief 슈터에 대한 랭킹 데이터가 담기는 구조체.
    public struct ShooterData
    {
        public int Rank;
        public string Name;
        public int Score;
        public string Time;
    }

    ///@brief 랭크 리스트에 슈터 데이터가 들어있다.
    public static List<ShooterData> ShooterLists = new List<ShooterData>();

    [NonSerialized] public Vector3 Bulletsize = Vector3.one;

    ///@brief 마우스 위치 체크에 사용되는 변수.
    [NonSerialized] public Vector3 preMousePos = Vector3.zero;

    [SerializeField] Camera UICamera;
    public Canvas m_canvas;
    public static Vector3 oriCamPos;

    /// @brief 씬에 들갈 페이지들
    public Page1 page1;      //대기화면, 표적지 2개 등장 1m 거리
    public Page2 page2;      //점수판 및 설정
    public Page3 page3;      //본게임화면
    public TargetMgr TargetMgr;
    public CatStartMove catStartMove;
    public Dialog_Page DialogPage;
    public SlideButton SlideMenu;
    public GameObject Page_Load;
    public GameObject RotateSMT_Notice;
    public CameraMove cameraMove;
    public GetDamage getDamage;
    public ScoreCount scoreCount;
    public ShieldGauge shieldGauge;
    public Image img_Cursor;
    public GameObject[] MissPos;

    [NonSerialized] private bool isSendRequest = false; //Api 요청했는지.
    [NonSerialized] public bool isAning = false; //애니메이션 플레이 중인지.
    [NonSerialized] private bool bIsInstallBootCheck = false;

    /// @brief 헤드, 바디, 민간인, 아군피격, 무시, 라텐시, 게임상태, 새게임상태, 저장게임상태 등
    /// @brief 게임을 관리하기위한 변수들
    public static int Bodyshot = 0;
    public static int Headshot = 0;
    public static int Nshot = 0;
    public static int civil_shot = 0;       //민간인 오인사격 판정
    public static float latency_sec = 0f;   //선입력 시간지연
    public static GAMESTATE eNowGameState = GAMESTATE.GAMESTATE_NONE;
    public static GAMESTATE eNewGameState = GAMESTATE.GAMESTATE_NONE;
    public static GAMESTATE eSaveGameState = GAMESTATE.GAMESTATE_NONE;
    public static SMT_INCH eSmt_Inch = SMT_INCH.SMT_INCH_32;
    public static DIALOG_MESSAGE eDialogMessage = DIALOG_MESSAGE.DIALOG_NONE;

    public static ShooterData tShooterData;

    public static GameObject Enemy_1;
    public static GameObject Enemy_2;
    public static GameObject Enemy_3;
    public static GameObject Hostage;
    public static GameObject Hostage_1;
    public static GameObject Bullet;
    public static GameObject Missile;
    public static GameObject Dirt_Effect;
    public static GameObject Concrete_Effect;
    public static GameObject Wood_Effect;
    public static GameObject Metal_Effect2;
    public static GameObject explode_Effect;
    public static GameObject Cardboard_Effect;
    public static GameObject Cardboard_Effect2;
    public static GameObject fanfareEffect;
    public static GameObject ExplosionEffect;
    public static GameObject MetalSpark;

    [NonSerialized] public static bool isInitgame = false;
    [NonSerialized] public Vector3 vecOriginScale = new Vector3(1.0f, 1.0f, 1.0f);
    [NonSerialized] float fCursorTime = 0.0f;
    [NonSerialized] float deltaTime = 0.0f;
    [NonSerialized] Coroutine shaking = null;

    /**
    *@enum GAMESTATE
    *@brief page 상태 체크
    */
    public enum GAMESTATE
    {
        GAMESTATE_NONE = 0,
        GAMESTATE_PAGE1,
        GAMESTATE_PAGE2,
        GAMESTATE_PAGE3,
        GAMESTATE_END
    }

    /**
    *@enum SMT 인치
    *@brief SMT 화면에 따른 타겟 생성 위치
    */
    public enum SMT_INCH
    {
        SMT_INCH_32 = 0,
        SMT_INCH_50,
        SMT_INCH_20,
        SMT_INCH_24,
        SMT_INCH_27
    }

    /**
    *@enum 팝업창 메세지 출력
    *@brief 팝업창 메세지
    */
    public enum DIALOG_MESSAGE
    {
        DIALOG_NONE = 0,
        DIALOG_StandBy,
        DIALOG_Clear,
        DIALOG_Failed,
        DIALOG_Stop,
        DIALOG_Message,
    }

    /**
    *@fn Awake()
    *@brief 해상도 설정 및 각종 요소 call 되기 전에 실행
    *@brief 리소스 폴더의 프리팹과 이펙트들을 불러와 변수에 담음.
    */
    private void Awake()
    {
        // The screen is kept from sleeping, and the resolution is forced to 1080x1920 full screen,
        // a portrait kiosk display.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Screen.SetResolution(1080, 1920, true);

        // The camera's local position is saved once here, so later code can return to it after it
        // moves.
        oriCamPos = Camera.main.transform.localPosition;

        // A second copy destroys itself, but execution still continues below. It still calls
        // DontDestroyOnLoad and reloads the static prefabs, and oriCamPos has already been
        // overwritten before this check.
        if (null == Instance)
        {
            Instance = this;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        else
        {

            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);


        Enemy_1 = Resources.Load<GameObject>("Prefabs/Targets/Enemy_Target_1");
        Enemy_2 = Resources.Load<GameObject>("Prefabs/Targets/Enemy_Target_2");
        Enemy_3 = Resources.Load<GameObject>("Prefabs/Targets/Enemy_Target_3");
        Hostage = Resources.Load<GameObject>("Prefabs/Targets/Hostage_Target");
        Hostage_1 = Resources.Load<GameObject>("Prefabs/Targets/Hostage_Target_1");
        Bullet = Resources.Load<GameObject>("Prefabs/Bullet");
        Missile = Resources.Load<GameObject>("Prefabs/Missile");
        Dirt_Effect = Resources.Load<GameObject>("WarFX/_Effects (Mobile)/Bullet Impacts/WFXMR_BImpact Dirt");
        Concrete_Effect = Resources.Load<GameObject>("WarFX/_Effects (Mobile)/Bullet Impacts/+ Bullet Hole/Unlit/WFXMR_BImpact Concrete + Hole Unlit");
        Wood_Effect = Resources.Load<GameObject>("WarFX/_Effects (Mobile)/Bullet Impacts/+ Bullet Hole/Unlit/WFXMR_BImpact Wood + Hole Unlit");
        explode_Effect = Resources.Load<GameObject>("WarFX/_Effects (Mobile)/Explosions/WFXMR_Explosion StarSmoke");
        Metal_Effect2 = Resources.Load<GameObject>("WarFX/_Effects (Mobile)/Bullet Impacts/+ Bullet Hole/Unlit/WFXMR_BImpact Metal + Hole Unlit_NoSmoke");  
        Cardboard_Effect = Resources.Load<GameObject>("WarFX/_Effects (Mobile)/Bullet Impacts/+ Bullet Hole/Unlit/WFXMR_BImpact Cardboard + Hole Unlit");
        Cardboard_Effect2 = Resources.Load<GameObject>("WarFX/_Effects (Mobile)/Bullet Impacts/+ Bullet Hole/Unlit/WFXMR_BImpact Cardboard + Hole Unlit_NoSmoke");
        ExplosionEffect = Resources.Load<GameObject>("WarFX/_Effects (Mobile)/Bullet Impacts/WFXMR_Explosion");
        MetalSpark = Resources.Load<GameObject>("Sherbbs Particle Collection/Particles/Normal/BasicSpark 4");
    }

    /**
    *@fn Start()
    *@brief 게임이 시작될때 한번실행.
    */
    void Start()
    {
        Page_Load.SetActive(true);
        // The serial callbacks are registered before the state leaves NONE. Touches that arrive
        // early are dropped by the gate in OnClickEvent.
        SingletonA<MHAlwaysOnTop>.Instance.BringWindowToTop();           //필요 없는 창 끄고
        Singleton<MHSerialInterface>.Instance.StartA();                //무조건 필요
        Singleton<MHSerialInterface>.Instance.SetCallbackTouchEnded(OnClickEvent);
        Singleton<MHSerialInterface>.Instance.SetCallbackKeypadBegan(OnArcadePush);
        MHLogManager.LoadLog();
        // The configured volume is a whole-number percentage, so 80 becomes 0.8 on the listener.
        AudioListener.volume = SingletonA<Config>.Instance.GetValueInt("effectvolume") * 0.01f;
        Singleton<IEnumerators>.Instance.Initailze();
        eNowGameState = GAMESTATE.GAMESTATE_NONE;
        eNewGameState = GAMESTATE.GAMESTATE_NONE;
        img_Cursor.gameObject.SetActive(false);
        Cursor.visible = false;
        // The synchronous check must run before the polling coroutine starts, so that a board
        // found at startup is seen on that coroutine's first frame.
        SerialCheking();
        StartCoroutine(SeriaPortCheking());

        Singleton<FileMgr>.Instance.LoadData(Singleton<FileMgr>.Instance.strRankDataPath);
        Singleton<FileMgr>.Instance.LoadShooterDataSetting();

        latency_sec_setting();  //라텐시값 세팅 xml파일
    }

    /**
    *@fn Update()
    *@brief 매 프레임 마다 호출.
    *@brief 현재 마우스커서 체크, 아케이드 버튼 체크, 스테이지 체크
    */
    private void Update()
    {
        CursorFadeInAndOut();

        // The mouse is forwarded on release, to match touch-ended on the board. OnClickEvent then
        // discards it.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            OnClickEvent(Input.mousePosition.x, Input.mousePosition.y, true);
        }

        // The else-if chain sends at most one key per frame. Keys earlier in the chain win when
        // several are pressed in the same frame.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            OnArcadePush("U");
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            OnArcadePush("D");
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            OnArcadePush("L");
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            OnArcadePush("R");
        }
        else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            OnArcadePush("S");
        }
        else if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            OnArcadePush("M");
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            OnArcadePush("SPACE");
        }
        else if (Input.GetKeyDown(KeyCode.Backspace))
        {
            OnArcadePush("BACKSPACE");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
        {
            OnArcadePush("NUM_1");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
        {
            OnArcadePush("NUM_2");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
        {
            OnArcadePush("NUM_3");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
        {
            OnArcadePush("NUM_4");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5))
        {
            OnArcadePush("NUM_5");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6))
        {
            OnArcadePush("NUM_6");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7))
        {
            OnArcadePush("NUM_7");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8))
        {
            OnArcadePush("NUM_8");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown(KeyCode.Keypad9))
        {
            OnArcadePush("NUM_9");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown(KeyCode.Keypad0))
        {
            OnArcadePush("NUM_0");
        }
        else if (Input.GetKeyDown(KeyCode.Delete))
        {
            OnArcadePush("DELETE");
        }

        // DialogSetting runs on the main thread in the next Update after DialogStart, and the flag
        // is then cleared so it runs only once per request.
        if (bDialog_Start)
        {
            DialogPage.DialogSetting();
            bDialog_Start = false;
        }

        StagePlay(); //상태 체크
    }

    /**
    *@fn OnClickEvent(float pointx, float pointy, bool isMouse = false)
    *@brief 터치 이벤트 발생시 체크
    *@param pointx 터치한 x좌표
    *@param pointy 터치한 y좌표
    *@param isMouse 마우스 클릭인지 판별
    *@return 반환값 없음.
    */
    public void OnClickEvent(float pointx, float pointy, bool isMouse = false)
    {
        // Touch and click input is dropped until a page state is set and the loading panel has
        // been hidden.
        if(eNowGameState == GAMESTATE.GAMESTATE_NONE || Page_Load.gameObject.activeSelf)        //로딩중이면 return
        {
            return;
        }

        //펀치드 좌표 구함.
        Vector3 LocalPos = new Vector3(pointx, pointy, UICamera.nearClipPlane + 0.2f);

        // Only serial-board touches go on past this point; a mouse release from Update returns
        // here, so the mouse never reaches the pages.
        if(!isMouse)    //실제 키오스크에서는 원점이 왼쪽 하단임.
        {
            // The board reports y measured from the top as a negative offset, so adding
            // Screen.height gives a screen coordinate that starts at the bottom edge. For example,
            // on a 1920-high screen, -300 becomes 1620.
            LocalPos.y += Screen.height;
        }
        else
        {
            return;
        }

        //펀치드 좌표로 WorldPos 구함.
        Vector3 worldpos = Camera.main.ScreenToWorldPoint(LocalPos);

        //게임상태 체크하기전에 팝업창이 켜져있다면 팝업창 먼저 클릭.
        if (DialogPage.gameObject.activeSelf)
        {
            DialogPage.OnClickEvent(worldpos);
            return;
        }

        GameObject hit = GetUIObj(worldpos);                //Dialog_Page가 켜진상태일때 null 출력

        if (null != hit)
        {
            // The '<<' arrow is handled whether or not the slide menu is open. A bullet mark is
            // spawned and fades out over 0.5 seconds before the button's own onClick runs.
            if (hit.name.Contains("SlideArrow"))		//슬라이드 메뉴 '<<' 클릭시
            {
                GameObject bulletObj = Game_Mgr.CreateBullet(this.gameObject.transform, worldpos);
                StartCoroutine(Singleton<IEnumerators>.Instance.FadeOutCoroutine(bulletObj, 0.5f, true));

                SlideMenu.transform.Find("Button").transform.Find("SlideArrow").GetComponent<Button>().onClick.Invoke();
                return;
            }
            else if (bSlide)	// Stop, PAUSE 버튼 총알 생성
            {
                GameObject bulletObj = Game_Mgr.CreateBullet(this.gameObject.transform, worldpos);
                StartCoroutine(Singleton<IEnumerators>.Instance.FadeOutCoroutine(bulletObj, 0.5f, true));

                if (hit.name.Contains("Stop"))
                {
                    SlideMenu.transform.Find("Button").transform.Find("Stop").GetComponent<Button>().onClick.Invoke();
                }
                else if (hit.name.Contains("CP"))
                {
                    SlideMenu.transform.Find("Button").transform.Find("CP").GetComponent<Button>().onClick.Invoke();
                }
                return;
            }
        }

        switch (eNowGameState)      //eNowGameState 상태에 따른 터치 이벤트 처리.
        {
            case GAMESTATE.GAMESTATE_PAGE1: page1.OnClickEvent(worldpos); break;
            case GAMESTATE.GAMESTATE_PAGE2: page2.OnClickEvent(worldpos); break;
            case GAMESTATE.GAMESTATE_PAGE3: page3.OnClickEvent(worldpos); break;
        }
    }

    /**
    *@fn OnArcadePush(string keys)
    *@brief 아케이드 버튼 터치 이벤트 체크
    *@param keys 버튼 코드
    *@return 반환값 없음.
    */
    public void OnArcadePush(string keys)
    {
        // Keypad input follows the same gating and popup-first routing as touches.
        if (eNowGameState == GAMESTATE.GAMESTATE_NONE || Page_Load.gameObject.activeSelf)        //로딩중이면 return
        {
            return;
        }

        //게임상태 체크하기전에 팝업창이 켜져있다면 팝업창 먼저 클릭.
        if (DialogPage.gameObject.activeSelf)
        {
            DialogPage.OnArcadePush(keys);
            return;
        }

        switch (eNowGameState)      //eNowGameState 상태에 따른 터치 이벤트 처리.
        {
            case GAMESTATE.GAMESTATE_PAGE1: page1.OnArcadePush(keys); break;
            case GAMESTATE.GAMESTATE_PAGE2: page2.OnArcadePush(keys); break;
            case GAMESTATE.GAMESTATE_PAGE3: page3.OnArcadePush(keys); break;
        }
    }

    /**
    *@fn QuitGame()
    *@brief 프로그램 종료 instance 해제
    */
    public void QuitGame()
    {
        Singleton<MHSerialInterface>.Instance.Release();   //serial 프로세스 제거
        MHLogManager.Destroy();
        Application.Quit();
    }

    /**
    *@fn FullScreenCheck()
    *@brief 앱 시작, 재시작 전체화면 체크
    *@return 반환값 없음.
    */
    IEnumerator FullScreenCheck()
    {
        yield return new WaitForSeconds(3f);
        Singleton<NativeInternaluart>.Instance.FullScreenCheck();
        yield return new WaitForSeconds(0.5f);

        bIsInstallBootCheck = true;
    }

    /**
    *@fn SerialCheking()
    *@brief 시리얼 포트 체크
    *@return 반환값 없음.
    */
    private void SerialCheking()
    {
        // The board is flagged present only when this file exists in the launcher output folder.
        // Otherwise bIsSeriaPort stays as it was, and the game never leaves the loading state.
        string pathName = @"serial.txt";

        if (MHFileManager.IsFile(@"C:\GunPower\Gunpower\Launcher\Output", pathName))
        {
            MHSerialInterface.strMachineID = SingletonA<MHJsonParser>.Instance.GetStringValue(MHFileManager.LoadATS(), "checkPcbSerial");
            MHSerialInterface.bIsSeriaPort = true;
        }
    }

    /**
    *@fn StagePlay()
    *@brief 게임 상태 체크 및 각종 함수 호출.
    */
    private void StagePlay()
    {
        // A page switch is applied only here, once per frame. Setting eNewGameState from anywhere
        // defers the Release/Initialize pair to the next Update.
        if (eNowGameState != eNewGameState)
        {
            switch (eNowGameState)
            {
                // The old page is released before the new one is initialized, so the two pages are
                // never initialized at the same time.
                case GAMESTATE.GAMESTATE_PAGE1: page1.Release(); break;
                case GAMESTATE.GAMESTATE_PAGE2: page2.Release(); break;
                case GAMESTATE.GAMESTATE_PAGE3: page3.Release(); break;
            }

            switch (eNewGameState)
            {
                case GAMESTATE.GAMESTATE_PAGE1: page1.Initialize(); break;
                case GAMESTATE.GAMESTATE_PAGE2: page2.Initialize(); break;
                case GAMESTATE.GAMESTATE_PAGE3: page3.Initialize(); break;
            }

            // This is assigned last, so code that runs inside Initialize still sees the previous
            // state in eNowGameState.
            eNowGameState = eNewGameState;
        }
    }

    #region CursorActive
    /**
    *@fn CursorFadeInAndOut()
    *@brief 마우스 커서 안보이게
    *@return 반환값 없음.
    */
    private void CursorFadeInAndOut()
    {
        // Any pointer movement shows the cursor image at the pointer and restarts the idle timer.
        if(Input.mousePosition != preMousePos)
        {
            preMousePos = Input.mousePosition;

            Vector3 LocalPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, UICamera.nearClipPlane + 0.2f);
            Vector3 worldpos = Camera.main.ScreenToWorldPoint(LocalPos);

            img_Cursor.transform.position = worldpos;

            if (!img_Cursor.gameObject.activeSelf)
                img_Cursor.gameObject.SetActive(true);

            fCursorTime = 0.0f;
        }

        fCursorTime += Time.deltaTime;
        // After 2 seconds without movement the image is hidden. The timer is clamped at 2 so that
        // it cannot grow without bound while the kiosk sits idle.
        if (fCursorTime >= 2.0f)
        {
            fCursorTime = 2.0f;
            if (img_Cursor.gameObject.activeSelf)
                img_Cursor.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Ranking Api
    /**
    *@fn RankingList()
    *@brief 랭크 리스트 체크
    *@return 반환값 없음.
    */
    private void RankingList()
    {
    }
    #endregion

    #region SerialCheck
    /**
    *@fn SeriaPortCheking()
    *@brief 시리얼 포트 체크
    *@return 반환값 없음.
    */
    IEnumerator SeriaPortCheking()
    {
        while (true)
        {
            // The first page is requested only once a serial board is flagged and the loading
            // panel is still up. Until then no input is routed, because the state stays NONE.
            if (MHSerialInterface.bIsSeriaPort && Page_Load.activeSelf)
            {
                eNewGameState = Game_Mgr.GAMESTATE.GAMESTATE_PAGE1;
                // The coroutine ends after one transition. It does not watch for the board being
                // lost later.
                break;
            }
            yield return null;
        }

    }
    #endregion

    #region rayCatserch
    ///@brief 심플한 유틸리티
    ///@brief 광선에 충돌하면 함수값을 돌려줌. UGUI 충돌체
    /**
    *@fn GetUIName(Vector3 worldpos)
    *@brief 터치한 UI 이름 체크
    *@param Vector3 worldpos 터치한 좌표
    *@return 반환값 GameObject
    */
    public static GameObject GetUIName(Vector3 worldpos)
    {
        // Only the first raycast result is used, which is the topmost graphic in the
        // GraphicRaycaster's sort order.
        GraphicRaycaster m_graphicRaycaster = Instance.m_canvas.GetComponent<GraphicRaycaster>();
        PointerEventData m_PointerEventData = new PointerEventData(null);
        List<RaycastResult> m_Results = new List<RaycastResult>();

        m_PointerEventData.position = Camera.main.WorldToScreenPoint(worldpos);
        m_graphicRaycaster.Raycast(m_PointerEventData, m_Results); //광선에 충돌한 UI 객체 결과 리스트

        if (m_Results.Count == 0)
        {
            return null;
        }
        else
        {
            Debug.Log(m_Results[0].gameObject.name);

            return m_Results[0].gameObject;
        }
    }

    ///@brief 심플한 유틸리티
    ///@brief 광선에 충돌하면 함수값을 돌려줌.
    /**
    *@fn GetCilckGameObject2D(Vector3 vInputVector)
    *@brief 터치한 2D 게임 오브젝트 이름 체크
    *@param Vector3 vInputVector 터치한 좌표
    *@return 반환값 GameObject
    */
    public static GameObject GetCilckGameObject2D(Vector3 vInputVector)
    {
        GameObject pOutObject = null;
        // A zero-length ray with no direction acts as a point test at the given position.
        RaycastHit2D rtHit = Physics2D.Raycast(vInputVector, Vector3.zero, 0f);

        if (rtHit)
        {
            if (rtHit.collider != null)
            {
                Debug.Log("MOUSE CLICK OBJECT NAME : " + rtHit.collider.gameObject.name);
                pOutObject = rtHit.collider.gameObject;
            }
        }
        else
        {
            return null;
        }

        return pOutObject;
    }

    ///@brief 심플한 유틸리티
    ///@brief 광선에 충돌하면 함수값을 돌려줌.
    /**
    *@fn GetCilckGameObject3D(Vector3 vInputVector)
    *@brief 터치한 3D 게임 오브젝트 이름 체크
    *@param Vector3 vInputVector 터치한 좌표
    *@return 반환값 RaycastHit
    */
    public static RaycastHit GetCilckGameObject3D(Vector3 vInputVector)
    {
        PointerEventData m_PointerEventData = new PointerEventData(null);

        m_PointerEventData.position = Camera.main.WorldToScreenPoint(vInputVector);

        Ray ray = Camera.main.ScreenPointToRay(m_PointerEventData.position);
        RaycastHit hitInfo;

        // When nothing is hit, the default RaycastHit is returned, and its collider is null.
        // Callers must check for this.
        if (Physics.Raycast(ray, out hitInfo))
        {
            Debug.Log("MOUSE CLICK OBJECT NAME : " + hitInfo.collider.gameObject.name);
            // A collider whose name contains "ignore" is skipped in favour of the other of two
            // non-alloc hits. RaycastNonAlloc does not sort its results, so either slot may hold
            // the ignored one.
            if (hitInfo.collider.name.Contains("ignore")) // ignore 태그가 collider 이름에 있으면 true  // 자동차 사라졌을때 그 하부 부분 클릭시 차 부서지는거 방지
            {
                RaycastHit[] hits = new RaycastHit[2];  // 2개 배열 하나는 ignore 뭐시기
                Physics.RaycastNonAlloc(ray, hits);

                hitInfo = (hits[0].collider == hitInfo.collider) ? hits[1] : hits[0];
            }
        }

        return hitInfo;
    }

    /**
    *@fn GetCilckDirect3D(Vector3 vInputVector)
    *@brief 터치한 3D 게임 오브젝트 방향 체크
    *@param Vector3 vInputVector 터치한 좌표
    *@return 반환값 Vector3
    */
    public static Vector3 GetCilckDirect3D(Vector3 vInputVector)
    {
        PointerEventData m_PointerEventData = new PointerEventData(null);

        m_PointerEventData.position = Camera.main.WorldToScreenPoint(vInputVector);

        Ray ray = Camera.main.ScreenPointToRay(m_PointerEventData.position);

        return ray.direction;
    }
    #endregion

    #region Button selected
    //fWidth, fHeight는 길이
    /**
    *@fn ButtonSelected(GameObject Img_ButtonSelect, GameObject Btn_Obj, float fWidth, float fHeight)
    *@brief 터치한 UI이미지 사이즈+
    *@param GameObject Img_ButtonSelect 터치시 나타날 UI 게임 오브젝트
    *@param GameObject Btn_Obj 터치한 UI 게임 오브젝트
    *@param float fWidth UI 너비 크기 증가
    *@param float fHeight UI 높이 크기 증가
    *@return 반환값 없음.
    */
    public static void ButtonSelected(GameObject Img_ButtonSelect, GameObject Btn_Obj, float fWidth = 12f, float fHeight = 12f)
    {
        Img_ButtonSelect.transform.eulerAngles = Btn_Obj.transform.eulerAngles;
        Img_ButtonSelect.transform.position = Btn_Obj.transform.position;
        // The frame is shifted left and up by half of fWidth, and fHeight is not used for the
        // shift, so that it centres on a button that was enlarged by fWidth and fHeight.
        Img_ButtonSelect.GetComponent<RectTransform>().transform.localPosition = new Vector2(Img_ButtonSelect.GetComponent<RectTransform>().transform.localPosition.x - fWidth / 2, Img_ButtonSelect.GetComponent<RectTransform>().transform.localPosition.y + fWidth / 2);
        Img_ButtonSelect.GetComponent<RectTransform>().transform.localScale = Btn_Obj.GetComponent<RectTransform>().transform.localScale;
        Img_ButtonSelect.GetComponent<RectTransform>().sizeDelta = new Vector2(Btn_Obj.GetComponent<RectTransform>().sizeDelta.x + fWidth, Btn_Obj.GetComponent<RectTransform>().sizeDelta.y + fHeight);
    }

    /**
    *@fn PlayUISound()
    *@brief 버튼 클릭시 사운드 재생
    *@return 반환값 없음.
    */
    public static void PlayUISound()
    {
        SoundMgr.Instance.Play_UIsound(SoundMgr.eUI_SOUND.eUI_SOUND_BTN);
        bUISound = true;
    }
    #endregion

    #region CreateClickEffect
    /**
    *@fn CreateBullet(Transform Parent, Vector3 worldpos)
    *@brief 터치한 좌표에 총알 생성
    *@param Transform Parent 부모 트랜스폼
    *@param Vector3 worldpos 터치한 좌표
    *@return 반환값 GetBullet
    */
    public static GameObject CreateBullet(Transform Parent, Vector3 worldpos)
    {
        // Every bullet is tracked in BulletList. Removing it from the list is up to whoever
        // destroys it.
        GameObject GetBullet = Instantiate(Bullet);
        Game_Mgr.BulletList.Add(GetBullet);
        GetBullet.GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Bullet/Bullet");
        // SetParent with worldPositionStays false keeps the prefab's local layout, and the world
        // position is then set explicitly on the next line.
        GetBullet.transform.SetParent(Parent, false);
        GetBullet.GetComponent<RectTransform>().position = worldpos;
        GetBullet.transform.Find("BulletEffect").gameObject.SetActive(true);

        return GetBullet;

    }

    /**
    *@fn BulletChange(GameObject Obj, string EffectName)
    *@brief 총알 모양 변경
    *@param GameObject Obj 총알 오브젝트
    *@param string EffectName 이펙트 이름
    *@return 반환값 없음.
    */
    public static void BulletChange(GameObject Obj, string EffectName)
    {
        // All three effect children are turned off first, so exactly one is shown. EffectName must
        // name an existing child, or Find returns null.
        Obj.transform.Find("BulletEffect").gameObject.SetActive(false);
        Obj.transform.Find("BulletEffect2").gameObject.SetActive(false);
        Obj.transform.Find("BulletEffect3").gameObject.SetActive(false);
        Obj.transform.Find(EffectName).gameObject.SetActive(true);
    }
    #endregion

    #region DestoryEffect
    ///@brief 심플한 유틸리티
    ///@brief 광선에 충돌하면 함수값을 돌려줌.
    /**
    *@fn GetUIObj(Vector3 worldpos)
    *@brief UI 오브젝트 체크
    *@param Vector3 worldpos 터치한 좌표
    *@return 반환값 GameObject
    */
    public static GameObject GetUIObj(Vector3 worldpos)
    {
        GraphicRaycaster m_graphicRaycaster = Instance.m_canvas.GetComponent<GraphicRaycaster>(); // 그래픽 ray 캐스팅
        PointerEventData m_PointerEventData = new PointerEventData(null);
        List<RaycastResult> m_Results = new List<RaycastResult>();

        m_PointerEventData.position = Camera.main.WorldToScreenPoint(worldpos);

        // 객체 만들기 , 카메라 포지션을 Ray로 변경
        m_graphicRaycaster.Raycast(m_PointerEventData, m_Results);

        if (m_Results.Count == 0)
        {
            return null;
        }

        else
        {
            return m_Results[0].gameObject;
        }
    }
    #endregion

    /**
    *@fn DialogStart(DIALOG_MESSAGE DiaLog_Msg)
    *@brief 팝업창 메세지 선택
    *@param DIALOG_MESSAGE DiaLog_Msg enum 형식 메세지
    */
    public static void DialogStart(DIALOG_MESSAGE DiaLog_Msg)
    {
        bDialog_Start = true;
        eDialogMessage = DiaLog_Msg;
    }

    /**
    *@fn latency_sec_setting()
    *@brief 설정 파일의 type 값에 따라 라텐시 설정 0 ~ 0.1
    */
    public void latency_sec_setting()
    {
        // The latency is chosen by the configured "type", from 0 to 0.1 seconds. Unknown types
        // fall back to 0.09.
        switch (SingletonA<Config>.Instance.GetValueInt("type"))
        {
            case 0: latency_sec = 0.0f; break;
            case 1: latency_sec = 0.10f; break;      //일상
            case 2: latency_sec = 0.0f; break;
            case 3: latency_sec = 0.09f; break;      //훈련소
            case 4: latency_sec = 0.08f; break;
            case 5: latency_sec = 0.09f; break;    //일상 USB SAVER
            default: latency_sec = 0.09f; break;
        }
    }

    /**
    *@fn CameraPosReset()
    *@brief 카메라 위치 초기화
    */
    public void CameraPosReset()
    {
        cameraMove.CameraPosReset();
    }

    /**
    *@fn Opening()
    *@brief 타겟 위치 초기화
    */
    public void Opening()
    {
        TargetMgr.Initialize();
    }

    /**
    *@fn StartStage()
    *@brief 타이머 시작 후 메인 스테이지 시작
    */
    public void StartStage()
    {
        page3.StartTimers();
        TargetMgr.StartMainStages();
    }

    /**
    *@fn Clear()
    *@brief Page3의 Clear() 함수 호출
    *@return 반환값 없음.
    */
    public void Clear()
    {
        page3.Clear();
    }

    /**
    *@fn StartTimer()
    *@brief 아무 동작도 하지 않음
    */
    public void StartTimer()
    {
    }


    /**
    *@fn OnSceneLoaded(Scene scene, LoadSceneMode mode)
    *@brief 씬이 새로 로드 됬을때 호출
    *@param Scene scene 새로로드된 씬 정보
    *@param LoadSceneMode mode 어떤방식으로 로딩되는지. 단일 씬으로 다룰거임으로 Single만 사용.
    *@return 반환값 없음.
    */
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("Loaded scene " + scene.name);

    }


    /**
    *@fn FindVitalThings()
    *@brief 이 씬(GameMgrScene)에서 GameObject 태그로 찾음 - 씬이 로드될때마다 찾음
    *@return 반환값 없음.
    */
    public void FindVitalThings()
    {
        StartCoroutine(IE_FindTargetMgr());
    }


    /**
    *@fn IE_FindTargetMgr()
    *@brief 이 씬(GameMgrScene)에서 GameObject 태그를 사용하여 TargetMgr, MovingCar를 찾음
    *@return 반환값 없음.
    */
    IEnumerator IE_FindTargetMgr()
    {
        // 씬이 로드가 다 되었는지. 아직 안됬는데도 find하면 못찾음. yield return null 1번은 최소한 필요하니까 체크 쳐넣음
        while (!Game_Mgr.sceneLoaded)
        {
            yield return null;
        }
        //씬로드 된 다음 실제 GameObject 찾기
        GameObject tO_TargetMgr = null;
        GameObject tO_MovingCar = null;

        // 원하는 객체가 있는지 계속 체크
        while ((tO_TargetMgr = GameObject.FindGameObjectWithTag("TargetMgr")) == null
                || (tO_MovingCar = GameObject.FindGameObjectWithTag("MovingCar")) == null)
        {
            yield return null;
        }

        TargetMgr = tO_TargetMgr.GetComponent<TargetMgr>();
        catStartMove = tO_MovingCar.GetComponent<CatStartMove>();

        // Hiding the loading panel here is what opens the input gates in OnClickEvent and
        // OnArcadePush.
        Instance.Page_Load.SetActive(false);
        Instance.RotateSMT_Notice.SetActive(false);
        TargetMgr.Initialize();
    }

    /**
    *@fn Resets()
    *@brief 방탄, 데미지 받음 초기화
    *@return 반환값 없음.
    */
    public void Resets()
    {
        getDamage.Resets();
        scoreCount.ResetScore();
    }

    /**
    *@fn headShot()
    *@brief 헤드샷
    *@return 반환값 없음.
    */
    public void headShot()
    {
        scoreCount.HeadShot();
    }

    /**
    *@fn bodyShot()
    *@brief 바디샷
    *@return 반환값 없음.
    */
    public void bodyShot()
    {
        scoreCount.BodyShot();
    }

    /**
    *@fn Neutralize()
    *@brief 무력화
    *@return 반환값 없음.
    */
    public void Neutralize()
    {
        scoreCount.Neutralize();
    }

    /**
    *@fn WrongShot()
    *@brief 오인사격
    *@return 반환값 없음.
    */
    public void WrongShot()
    {
        scoreCount.WrongShot();
    }

    /**
    *@fn DestroyPellet(GameObject pellet)
    *@brief 5초 후 이펙트 파괴
    *@param GameObject pellet 이펙트
    *@return 반환값 없음.
    */
    IEnumerator DestroyPellet(GameObject pellet)
    {
        yield return new WaitForSecondsRealtime(5.0f);
        Destroy(pellet);
    }

    /**
    *@fn StartShaking(GameObject obj, float intensity, float duration, bool saveYpos = true)
    *@brief 진동
    *@param GameObject obj 게임 오브젝트
    *@param float intensity 진도
    *@param float duration 지속 시간
    *@param bool saveYpos 고정 y축
    *@return 반환값 없음.
    */
    public void StartShaking(GameObject obj, float intensity, float duration, bool saveYpos = true)
    {
        // The resting position is taken before the earlier shake is stopped. If it was cut off
        // mid-swing, its offset position becomes the new rest.
        Vector3 oriPos = obj.transform.localPosition;

        // Only an earlier shake is stopped; pending shield hides and pellet destroys go on.
        if (null != shaking)
            StopCoroutine(shaking);
        shaking = StartCoroutine(Shaking(obj, oriPos, intensity, duration, saveYpos));
    }

    /**
    *@fn Shaking(GameObject obj, Vector3 oriPos, float intensity, float duration, bool saveYpos)
    *@brief 진동 함수
    *@param GameObject obj 게임 오브젝트
    *@param float intensity 진도
    *@param float duration 지속 시간
    *@param bool saveYpos 고정 y축
    *@return 반환값 없음.
    */
    IEnumerator Shaking(GameObject obj, Vector3 oriPos, float intensity, float duration, bool saveYpos)
    {
        float time = 0;

        while (time <= duration)
        {
            // Each side of a swing holds for one frame, and both frames count, so the shake lasts
            // duration.
            WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0.0f);

            obj.transform.localPosition = oriPos + new Vector3(intensity, 0.0f, 0.0f);

            yield return wait;

            obj.transform.localPosition = oriPos - new Vector3(intensity, 0.0f, 0.0f);

            time += Time.deltaTime;

            yield return wait;

            time += Time.deltaTime;
        }

        // When saveYpos is false, any y change made during the shake is kept and only x and z are
        // restored.
        if (!saveYpos)
            oriPos.y = obj.transform.localPosition.y;

        obj.transform.localPosition = oriPos;
    }

    /**
    *@fn ObjDelayOFF(GameObject obj, float time)
    *@brief 딜레이 후 비활성화
    *@param GameObject obj 게임 오브젝트
    *@param float time
    *@return 반환값 없음.
    */
    public void ObjDelayOFF(GameObject obj, float time)
    {
        StartCoroutine(delalyShieldOFF(obj, time));
    }

    /**
    *@fn delalyShieldOFF(GameObject obj, float time)
    *@brief 실드 딜레이
    *@param GameObject obj 게임 오브젝트
    *@param float time
    *@return 반환값 없음.
    */
    IEnumerator delalyShieldOFF(GameObject obj, float time)
    {
        yield return new WaitForSecondsRealtime(time);
        obj.SetActive(false);
    }

    /**
    *@fn RestrictPlayerControll(bool restrict)
    *@brief 플레이어 컨트롤하지 못하게 제한
    *@return 반환값 없음.
    */
    public void RestrictPlayerControll(bool restrict)
    {
        // Restricting control also turns off an active shield.
        if (restrict && shieldON)
        {
            Instance.page3.Shield_ON_OFF(false, true);
            shieldON = false;
        }
        // PlayerControll is the inverse of the restriction flag: true means the player can act.
        PlayerControll = !restrict;
    }
}
