// The host's part for the stage: the scenes Game and ResultPage, and the target and missile prefabs.
// Where the Unity editor would hold a scene file, this builds its objects in code and sets the fields
// the scripts read (private serialized ones by reflection, as the editor's serializer would).
using System;
using UnityEngine;
using static Setup;
using Direct = TargetGenerator.Direct;
using Kind = TargetGenerator.Type;

public static class GameScene
{
    public const string EnemyPath1 = "Prefabs/Targets/Enemy_Target_1";
    public const string EnemyPath2 = "Prefabs/Targets/Enemy_Target_2";
    public const string EnemyPath3 = "Prefabs/Targets/Enemy_Target_3";
    public const string HostagePath = "Prefabs/Targets/Hostage_Target";
    public const string HostagePath1 = "Prefabs/Targets/Hostage_Target_1";
    public const string MissilePath = "Prefabs/Missile";

    // Height of the camera above the ground the targets stand on.
    const float EyeHeight = 1.6f;

    public static void Register()
    {
        Host.RegisterScene("Game", BuildGame);
        Host.RegisterScene("ResultPage", () => { });
        Host.RegisterAsset(EnemyPath1, Host.Prefab(() => Target("Enemy_Target_1", Kind.enemy_1)));
        Host.RegisterAsset(EnemyPath2, Host.Prefab(() => Target("Enemy_Target_2", Kind.enemy_2)));
        Host.RegisterAsset(EnemyPath3, Host.Prefab(() => Target("Enemy_Target_3", Kind.enemy_3)));
        Host.RegisterAsset(HostagePath, Host.Prefab(() => Target("Hostage_Target", Kind.hostage)));
        Host.RegisterAsset(HostagePath1, Host.Prefab(() => Target("Hostage_Target_1", Kind.hostage_1)));
        Host.RegisterAsset(MissilePath, Host.Prefab(Missile));
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = localPosition;
        return g;
    }

    static GameObject Box(GameObject parent, string name, Vector3 localPosition, Vector3 size)
    {
        GameObject g = Child(parent, name, localPosition);
        g.AddComponent<BoxCollider>().size = size;
        return g;
    }

    #region Prefabs
    // A paper target: the root holds the scripts, the model child the Animator (its clips run the
    // animation events) and the hit zones, named with "Target" and the part TargetParent scores.
    static GameObject Target(string name, Kind kind)
    {
        bool enemy = kind == Kind.enemy_1 || kind == Kind.enemy_2 || kind == Kind.enemy_3;
        var root = new GameObject(name);
        TargetParent parent = root.AddComponent<TargetParent>();
        root.AddComponent<TargetMove>();
        TargetAniController controller = root.AddComponent<TargetAniController>();

        GameObject model = Child(root, "Model", Vector3.zero);
        Animator animator = model.AddComponent<Animator>();
        animator.clips.Add(new AnimationClip("Aim", 0.3f));
        animator.clips.Add(new AnimationClip("crouch", 1f));
        animator.clips.Add(new AnimationClip("isDead", 1.5f));
        animator.endStates.Add("isDead");
        Set(controller, "animator", animator);

        if (enemy)
        {
            foreach (var (zone, y, size) in new[] {
                ("Target_head", 1.74f, new Vector3(0.24f, 0.24f, 0.2f)),
                ("Target_Neck", 1.55f, new Vector3(0.14f, 0.14f, 0.2f)),
                ("Target_chest", 1.29f, new Vector3(0.46f, 0.38f, 0.2f)),
                ("Target_Hip", 0.97f, new Vector3(0.4f, 0.26f, 0.2f)),
                ("Target_Leg", 0.42f, new Vector3(0.36f, 0.84f, 0.2f)) })
                Box(model, zone, new Vector3(0, y, 0), size).AddComponent<TargetChild>().TargetParent = parent;

            GameObject countdown = Child(root, "CountdownUI", new Vector3(0, 2.15f, 0));
            parent.countdownUI = countdown;
            parent.countdownUI_sprite = Child(countdown, "Gauge", Vector3.zero).AddComponent<SpriteRenderer>();
        }
        else
        {
            Box(model, "Target_Hostage", new Vector3(0, 0.9f, 0), new Vector3(0.5f, 1.8f, 0.2f)).AddComponent<TargetChild>().TargetParent = parent;
        }

        if (kind == Kind.enemy_1 || kind == Kind.enemy_2)
        {
            GameObject muzzle = Child(model, "MuzzleFlash", new Vector3(0.25f, 1.3f, 0.4f));
            muzzle.SetActive(false);
            Target_1_sound sound = model.AddComponent<Target_1_sound>();
            Set(sound, "muzzleFlash", muzzle);
            Set(sound, "targetParent", parent);
            if (kind == Kind.enemy_1)
            {
                root.AddComponent<GunShot>();
                animator.clips.Add(new AnimationClip("Shoot", 0.4f, new AnimationEvent { time = 0.15f, functionName = "ShotsFired" }));
                sound.bullet = Child(model, "Bullet", new Vector3(0.25f, 1.3f, 0.4f));
            }
            else
            {
                root.AddComponent<ShootMissile>();
                animator.clips.Add(new AnimationClip("Shoot", 0.4f, new AnimationEvent { time = 0.1f, functionName = "MissileFired" }));
            }
        }
        return root;
    }

    static GameObject Missile()
    {
        var missile = new GameObject("Missile");
        missile.AddComponent<Missile>();
        SphereCollider collider = missile.AddComponent<SphereCollider>();
        collider.radius = 0.3f;
        collider.isTrigger = true;
        missile.AddComponent<Rigidbody>().useGravity = false;
        return missile;
    }
    #endregion

    #region The Game scene
    // The street: x to the right, z ahead of where the Charactor starts, on the ground it stands on.
    struct Street
    {
        public Vector3 origin, right, forward;
        public Vector3[] stations;   // the Charactor's waypoints, at ground level

        public Vector3 At(Vector3 ground, float x, float y, float z) => ground + right * x + Vector3.up * y + forward * z;
        public Quaternion Yaw => Quaternion.LookRotation(forward);
    }

    // The stage is laid out around the Charactor's waypoints (CameraMove.charactor_pos, set in
    // MainPage), so each wave stands in front of the place the camera watches it from.
    static Street Layout()
    {
        GameObject charactor = GameObject.FindGameObjectWithTag("Charactor");
        CameraMove move = charactor != null ? charactor.GetComponent<CameraMove>() : null;
        Transform parent = charactor != null ? charactor.transform.parent : null;
        Func<Vector3, Vector3> world = p => parent != null ? parent.TransformPoint(p) : p;

        Vector3 origin = move != null ? world(move.originPos) : Vector3.zero;
        float yaw = move != null ? move.originAngle.y : 0f;
        Camera camera = charactor != null ? charactor.GetComponentInChildren<Camera>() : null;
        float eye = camera != null ? camera.transform.localPosition.y : EyeHeight;
        float ground = origin.y + eye - EyeHeight;

        var street = new Street { right = Quaternion.Euler(0, yaw, 0) * Vector3.right, forward = Quaternion.Euler(0, yaw, 0) * Vector3.forward };
        street.origin = new Vector3(origin.x, ground, origin.z);
        street.stations = new Vector3[5];
        for (int i = 0; i < 5; i++)
        {
            Vector3 p = move != null && move.charactor_pos != null && move.charactor_pos.Length > i
                ? world(move.charactor_pos[i])
                : street.At(street.origin, 0, 0, 3f * i);
            street.stations[i] = new Vector3(p.x, ground, p.z);
        }
        return street;
    }

    // One spawn point: where the target stands (x right, z ahead of the station), what it is and
    // how it moves, given as the camera sees it (Direct.left is the target's left, the camera's
    // right, since the target faces the camera).
    struct Spawn
    {
        public float x, z;
        public Kind kind;
        public Direct direct;
        public float distance, speed;

        public Spawn(float x, float z, Kind kind, Direct direct = Direct.rise, float distance = 1f, float speed = 2f)
        {
            this.x = x; this.z = z; this.kind = kind; this.direct = direct; this.distance = distance; this.speed = speed;
        }
    }

    // Each wave holds as many enemies as TargetMgr's wait for it counts (hitCount <= N needs N+1
    // enemy hits); hostages come on top. A downed target stands 5 s more: a later group stands
    // nearer than the one before it or beside it, the last groups of a wave stand near and aside
    // (so the camera walks past them to the next waypoint), and Wave2's generator 4, used twice,
    // stands behind the rest.
    static readonly Spawn[] Wave1 = {   // from waypoint 0; TargetMgr spawns 0,1,3,2,4 (5 hits), then 5,6 (2 hits)
        new Spawn(-1.4f, 10f, Kind.enemy_1),
        new Spawn(-1.9f, 10.5f, Kind.enemy_3, Direct.left, 1.2f),
        new Spawn(0f, 11.5f, Kind.enemy_2, Direct.foward, 1.5f),
        new Spawn(0.7f, 10f, Kind.enemy_1),
        new Spawn(1.4f, 10f, Kind.enemy_1),
        new Spawn(-1f, 6.5f, Kind.enemy_2),
        new Spawn(0.5f, 7f, Kind.enemy_1, Direct.left, 0.6f),
    };

    static readonly Spawn[] Wave2 = {   // from waypoint 2: 0,1,4 (3); 2,3 (2); 5,6 (2); 4,8,7 (3)
        new Spawn(-1.2f, 11f, Kind.enemy_1),
        new Spawn(0.6f, 12f, Kind.enemy_3),
        new Spawn(0.4f, 11.5f, Kind.enemy_2, Direct.foward, 1.5f),
        new Spawn(2.5f, 10.5f, Kind.enemy_1, Direct.right, 1f),
        new Spawn(-0.3f, 16f, Kind.enemy_1),
        new Spawn(-1.2f, 8.5f, Kind.enemy_1),
        new Spawn(1.2f, 8.5f, Kind.enemy_2),
        new Spawn(0.9f, 5.5f, Kind.enemy_3),
        new Spawn(-1.9f, 5.5f, Kind.enemy_1, Direct.left, 1f),
    };

    static readonly Spawn[] Wave3 = {   // from waypoint 3: 0,7,1,2 (3 and a hostage); 3,8,4,5 (3 and a hostage); 6 (1)
        new Spawn(-1.2f, 11f, Kind.enemy_1),
        new Spawn(1f, 11.5f, Kind.enemy_2),
        new Spawn(0.8f, 9.5f, Kind.enemy_3, Direct.right, 1.2f),
        new Spawn(-1.1f, 7.5f, Kind.enemy_1),
        new Spawn(1.1f, 8.5f, Kind.enemy_2, Direct.foward, 1f),
        new Spawn(1.4f, 7.5f, Kind.enemy_1),
        new Spawn(-1.6f, 5f, Kind.enemy_1, Direct.left, 0.8f),
        new Spawn(0f, 12.5f, Kind.hostage, Direct.foward, 1.5f, 1f),
        new Spawn(-2.4f, 8.5f, Kind.hostage_1, Direct.left, 0.6f),
    };

    static readonly Spawn[] Wave4 = {   // from waypoint 4: 0,1,2 (3); 4,5 (2); 7,6 (2); 10,9,8 (2 and a hostage); 3 unused
        new Spawn(-1.1f, 11f, Kind.enemy_1),
        new Spawn(0f, 12.5f, Kind.enemy_2),
        new Spawn(2f, 11f, Kind.enemy_1, Direct.right, 1f),
        new Spawn(2.5f, 14f, Kind.hostage_1),
        new Spawn(-0.5f, 11f, Kind.enemy_3, Direct.foward, 1.5f),
        new Spawn(0.5f, 9.5f, Kind.enemy_1),
        new Spawn(1.1f, 8f, Kind.enemy_2),
        new Spawn(-2.3f, 8f, Kind.enemy_1, Direct.left, 1.2f),
        new Spawn(1.4f, 6.5f, Kind.enemy_3, Direct.right, 1f),
        new Spawn(0.9f, 7.5f, Kind.hostage, Direct.foward, 1f, 1f),
        new Spawn(-0.3f, 6.5f, Kind.enemy_1),
    };

    static TargetGenerator[] Generators(GameObject parent, string name, Street street, Vector3 station, Spawn[] spawns)
    {
        GameObject group = Child(parent, name, Vector3.zero);
        var list = new TargetGenerator[spawns.Length];
        for (int i = 0; i < spawns.Length; i++)
        {
            Spawn s = spawns[i];
            var g = new GameObject("TargetGenerator (" + i + ")");
            g.transform.SetParent(group.transform, true);
            g.transform.position = street.At(station, s.x, 0, s.z);
            // The target takes the generator's rotation: it faces the camera at the station.
            g.transform.rotation = Quaternion.LookRotation(station - g.transform.position);
            TargetGenerator generator = g.AddComponent<TargetGenerator>();
            generator.type = s.kind;
            generator.direct = s.direct;
            generator.distance = s.distance;
            generator.speed = s.speed;
            list[i] = generator;
        }
        return list;
    }

    static TargetGenerator LookPoint(GameObject parent, string name, Vector3 position)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform, true);
        g.transform.position = position;
        TargetGenerator generator = g.AddComponent<TargetGenerator>();
        generator.type = Kind.look;
        generator.direct = Direct.none;
        return generator;
    }

    // A police car driving through the points from the first to the last (CarMove flattens them to
    // the car's height); the starter car hands control to the player when it stops.
    static GameObject Car(GameObject movingCar, string name, Street street, bool starter, float speed, params Vector3[] path)
    {
        GameObject points = new GameObject(name + " Path");
        points.transform.position = path[0];
        for (int i = 0; i < path.Length; i++)
        {
            var p = new GameObject("Point (" + i + ")");
            p.transform.SetParent(points.transform, true);
            p.transform.position = path[i];
        }

        GameObject car = Child(movingCar, name, Vector3.zero);
        car.transform.position = path[0];
        car.transform.rotation = Quaternion.LookRotation(path[1] - path[0]);
        CarMove move = car.AddComponent<CarMove>();
        move.movePoints = points;
        move.Speed = speed;
        move.starter = starter;
        move.Tires = new[] { Child(car, "Tire_FL", new Vector3(-0.8f, 0.35f, 1.4f)), Child(car, "Tire_FR", new Vector3(0.8f, 0.35f, 1.4f)) };
        car.AddComponent<Rigidbody>().isKinematic = true;    // driven by CarMove, not by gravity
        Box(car, "Body Mesh", new Vector3(0, 0.75f, 0), new Vector3(1.8f, 1.5f, 4.4f));
        return car;
    }

    static void BuildGame()
    {
        Street street = Layout();
        Vector3 w0 = street.stations[0], w4 = street.stations[4];
        Quaternion yaw = street.Yaw;

        // Props, named as Page3.OnClickEvent tells the surfaces apart.
        GameObject ground = Box(new GameObject("Stage"), "Ground", Vector3.zero, new Vector3(200f, 0.2f, 200f));
        GameObject stage = ground.transform.parent.gameObject;
        ground.transform.position = street.At(w0, 0, -0.1f, 40f);
        ground.transform.rotation = yaw;
        GameObject wall = Box(stage, "Building wall", Vector3.zero, new Vector3(40f, 10f, 1f));
        wall.transform.position = street.At(w4, 0, 5f, 26f);
        wall.transform.rotation = yaw;
        GameObject crate = Box(stage, "Crate Wood Mesh", Vector3.zero, new Vector3(0.8f, 0.8f, 0.8f));
        crate.transform.position = street.At(w0, 1.4f, 0.4f, 4.5f);
        crate.transform.rotation = yaw;

        // The cars come from behind the player and stop ahead, the starter on the right.
        var movingCar = new GameObject("MovingCar") { tag = "MovingCar" };
        movingCar.AddComponent<CatStartMove>();
        GameObject starter = Car(movingCar, "PoliceCar", street, true, 10f,
            street.At(w0, 2.6f, 0, -12f), street.At(w0, 2.6f, 0, 0f), street.At(w0, 2.8f, 0, 9f), street.At(w0, 3.2f, 0, 16f));
        Car(movingCar, "PoliceCar2", street, false, 9f,
            street.At(w0, -3.2f, 0, -14f), street.At(w0, -3.2f, 0, 0f), street.At(w0, -3.3f, 0, 11f), street.At(w0, -3.6f, 0, 18f));
        GameObject door = Child(starter, "Door", new Vector3(-0.9f, 0.8f, 0.4f));
        CarDoorOpen carDoor = door.AddComponent<CarDoorOpen>();
        carDoor.open = new Vector3(0, -70f, 0);
        carDoor.close = Vector3.zero;

        var mgrObject = new GameObject("TargetMgr") { tag = "TargetMgr" };
        TargetMgr mgr = mgrObject.AddComponent<TargetMgr>();
        GameObject grenade = Child(mgrObject, "Grenade", Vector3.zero);
        grenade.transform.position = street.At(w0, 1f, 0.2f, 10f);
        grenade.AddComponent<ThrowGrenade>();
        Set(mgr, "grenade", grenade);
        Set(mgr, "carDoor", carDoor);
        Set(mgr, "targetGenerators", Generators(mgrObject, "Wave1", street, street.stations[0], Wave1));
        Set(mgr, "targetGenerators2", Generators(mgrObject, "Wave2", street, street.stations[2], Wave2));
        Set(mgr, "targetGenerators3", Generators(mgrObject, "Wave3", street, street.stations[3], Wave3));
        Set(mgr, "targetGenerators4", Generators(mgrObject, "Wave4", street, street.stations[4], Wave4));
        // The opening looks at the starter car's stop; the last move looks down the street.
        Set(mgr, "OpeningLookPoints", new[] { LookPoint(mgrObject, "OpeningLookPoint", street.At(w0, 3.2f, 1f, 16f)) });
        Set(mgr, "LookPoints", new[] { LookPoint(mgrObject, "LookPoint", street.At(w4, 0, 1f, 11f)) });
    }
    #endregion
}
