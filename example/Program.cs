/*
 * Builds a fixed scene through the engine classes, with the player's car, police, traffic, props
 * and a showroom garage. It then reads commands line by line until input ends, and Execute handles
 * each line. Key and mouse commands set Input, step drives EngineLoop.RunFrame, and click calls a
 * script method by reflection. The remaining commands set or read state on objects found by name.
 * BuildScene must run before any command, because it clears EngineLoop and resets the statics the
 * scripts share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: builds the scene as a scene file would, then reads the player's and
/// the physics' input from standard input, one command a line, and runs the frames.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every parse and format here uses this culture, so 1.5 reads and prints the same under any
    /// machine locale.
    /// </summary>
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    public static void Main(string[] args)
    {
        // Any argument spelled exactly mobile turns on touch input; other arguments are ignored.
        BuildScene(args.Contains("mobile"));
        string line;
        // ReadLine gives null only at end of input, which ends the program; empty lines still
        // reach Execute.
        while ((line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary>A new object at a position under its parent, as a scene file holds it.</summary>
    static GameObject Make(string name, float x, float y, float z, GameObject parent = null, string tag = null)
    {
        var gameObject = new GameObject(name);
        if (tag != null) gameObject.tag = tag;
        // A root object gets a null parent. Parenting comes before the position because SetParent
        // keeps the world pose, so the coordinates given end up local to the parent.
        gameObject.transform.SetParent(parent?.transform);
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    static AnimationCurve Curve(params float[] timesAndValues)
    {
        var curve = new AnimationCurve();
        // Arguments come as time, value pairs: Curve(1000, 200, 4000, 300) adds the keys (1000,
        // 200) and (4000, 300).
        for (int i = 0; i < timesAndValues.Length; i += 2) curve.AddKey(timesAndValues[i], timesAndValues[i + 1]);
        return curve;
    }

    /// <summary>Four WheelColliders named prefix + FL, FR, RL, RR: the front axle steers, the rear drives and has the handbrake.</summary>
    static List<AxleInfo> Axles(GameObject car, string prefix, bool visuals)
    {
        var wheels = new[] { "FL", "FR", "RL", "RR" }.Select((side, i) =>
        {
            // The index fixes the place: even i gives x = -1 and odd i gives x = 1, while the
            // first two get z = 1.5 and the last two z = -1.5. So FL sits at (-1, 0, 1.5) and RR
            // at (1, 0, -1.5).
            var wheel = Make(prefix + side, i % 2 == 0 ? -1 : 1, 0, i < 2 ? 1.5f : -1.5f, car);
            // The inner Make runs first, so the hierarchy is wheel, then Visual, then Pole.
            if (visuals) Make(prefix + side + "Pole", 0, 0, 0, Make(prefix + side + "Visual", 0, 0, 0, wheel));
            var collider = wheel.AddComponent<WheelCollider>();
            collider.radius = 0.5f;
            return collider;
        }).ToArray();
        // These indices rely on the order of the side names above: 0 and 1 are the front pair, 2
        // and 3 the rear pair.
        return new List<AxleInfo>
        {
            new AxleInfo { leftWheel = wheels[0], rightWheel = wheels[1], steering = true },
            new AxleInfo { leftWheel = wheels[2], rightWheel = wheels[3], motor = true, handbrake = true },
        };
    }

    static GameObject AiCar(string name, float x, float z, string tag, string wheelPrefix)
    {
        // A root object; the AI cars get no centre of mass and no wheel visuals.
        var car = Make(name, x, 0, z, null, tag);
        car.AddComponent<Rigidbody>();
        car.AddComponent<Collider>();
        var engine = car.AddComponent<AI_CarEngine>();
        engine.axleInfos = Axles(car, wheelPrefix, false);
        engine.maxMotorTorque = 400;
        engine.maxBrakeTorque = 2000;
        return car;
    }

    static void Police(string name, float x, float z, string wheelPrefix, AI_PoliceBehaviour behaviour, GameLogic gameLogic, bool sensors)
    {
        var car = AiCar(name, x, z, "AI_Police", wheelPrefix);
        var driver = car.AddComponent<AI_Driver>();
        driver.behaviour = behaviour;
        driver.gameLogic = gameLogic;
        // The agent and engine are assigned here directly, and both sit on the driver's own
        // object.
        driver.agent = car.AddComponent<NavMeshAgent>();
        driver.carEngine = car.GetComponent<AI_CarEngine>();
        // Without sensors the car has just its driver, agent and engine.
        if (!sensors) return;
        string[] names = { "PoliceFront", "PoliceRight", "PoliceLeft" };
        float[] sides = { 0, 1.5f, -1.5f };
        for (int i = 0; i < 3; i++)
        {
            // Three children 3 units ahead: index 0 in front at x = 0, 1 on the right at x = 1.5
            // and 2 on the left at x = -1.5. The index becomes sensorId.
            var sensor = Make(names[i], sides[i], 0, 3, car).AddComponent<AI_Sensor>();
            sensor.sensorId = i;
            sensor.driver = driver;
        }
    }

    /// <summary>Empties the scene and builds the game's scene anew; mobile turns on the touch buttons.</summary>
    public static void BuildScene(bool mobile)
    {
        // Clearing first drops every object, script and coroutine of an earlier build, so a second
        // call does not double the scene.
        EngineLoop.Reset();
        // Scripts that format or parse numbers by the current culture then match the host's own
        // invariant parsing.
        CultureInfo.CurrentCulture = Invariant;
        // A new game starts with fresh statics, as the engine's domain reload gives them.
        GlobalInputs.go = GlobalInputs.steering = 0;
        GlobalInputs.absBrakes = GlobalInputs.going = GlobalInputs.turbo = GlobalInputs.handbrakes = false;

        // The road's collider is the ground every player wheel starts on; Ice and Grass are tagged
        // surfaces the ground command can switch to.
        var road = Make("Road", 0, 0, 0);
        road.AddComponent<Collider>();
        Make("Ice", 0, 0, 0, null, "ice").AddComponent<Collider>();
        Make("Grass", 0, 0, 0, null, "grass").AddComponent<Collider>();

        Make("Inputs", 0, 0, 0).AddComponent<GlobalInputs>().mobileInput = mobile;
        // AddComponent runs Awake at once, so GlobalUI.Instance is set here. The HUD fields below
        // are filled before the first frame calls Start on the car's scripts.
        var ui = Make("UI", 0, 0, 0).AddComponent<GlobalUI>();
        ui.carSpeed = Make("SpeedText", 0, 0, 0, ui.gameObject).AddComponent<Text>();
        ui.gearText = Make("GearText", 0, 0, 0, ui.gameObject).AddComponent<Text>();
        ui.rpmHandle = Make("RpmHandle", 0, 0, 0, ui.gameObject).transform;
        ui.rpmColor = Make("RpmBar", 0, 0, 0, ui.gameObject).AddComponent<Image>();

        // The player's car.
        var player = Make("Player", 0, 0, 0, null, "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        var engine = player.AddComponent<CarEngine>();
        engine.centerOfMass = Make("CenterOfMass", 0, -0.5f, 0, player).transform;
        engine.axleInfos = Axles(player, "Wheel", true);
        // The front and rear pairs come from the axles, so brakes, drift and air control share the
        // same colliders as the engine.
        WheelCollider[] front = { engine.axleInfos[0].leftWheel, engine.axleInfos[0].rightWheel };
        WheelCollider[] rear = { engine.axleInfos[1].leftWheel, engine.axleInfos[1].rightWheel };
        // Only the player's wheels get a ground here.
        foreach (var wheel in front.Concat(rear)) wheel.ground = road.GetComponent<Collider>();
        // Six gears: the ratio, speed, shift RPM, torque and steering-angle arrays below each hold
        // six entries, while brakePowers holds five.
        engine.gearRatios = new[] { 3, 2, 1.5f, 1.2f, 1, 0.8f };
        engine.diffrentialRatio = 3;
        // Torque by RPM: 200 at 1000, rising to 300 at 4000 and back to 200 at 8000.
        engine.OptimalTorque = Curve(1000, 200, 4000, 300, 8000, 200);
        engine.motorRPM_damping = 10;
        engine.torqueMul = 1;
        engine.maxSteeringAngle = 30;
        engine.enableSteeringAssist = true;

        int[] steeringAngles = { 30, 25, 20, 15, 12, 10 };
        var gearBox = player.AddComponent<AutomaticGearBox>();
        gearBox.gearSpeeds = new[] { 40, 80, 120, 160, 200, 250 };
        gearBox.steeringAngles = steeringAngles;
        // Each gear gets Vector2(7000, down): x is 7000 for every gear and y is the listed value,
        // so the second gear is (7000, 2500).
        gearBox.gearShiftRPM = new[] { 0, 2500, 3000, 3500, 3500, 3500 }.Select(down => new Vector2(7000, down)).ToArray();
        gearBox.shiftExhausts = new[] { Make("Exhaust", 0, 0.3f, -2, player).AddComponent<ParticleSystem>() };
        gearBox.shiftSound = Make("ShiftSound", 0, 0, 0, player).AddComponent<AudioSource>();

        var manual = player.AddComponent<ManualGearBox>();
        manual.gearTorques = new[] { 400, 350, 300, 250, 200, 150 };
        manual.steeringAngles = steeringAngles;

        var brakes = player.AddComponent<BrakesABS>();
        brakes.brakePowers = new float[] { 3000, 2500, 2000, 1500, 1000 };
        brakes.reverseTorque = -500;
        // A straight line: 0 at 0 and 1000 at 1000.
        brakes.AutoBrakingCurve = Curve(0, 0, 1000, 1000);
        brakes.frontWheels = front;
        brakes.rearWheels = rear;
        var brakeLight = Make("BrakeLight", 0, 0.5f, -2, player);
        brakeLight.AddComponent<Renderer>();
        brakeLight.AddComponent<BrakingLight>().carBrakes = brakes;

        var drift = player.AddComponent<DriftHandbrake>();
        drift.frontWheels = front;
        drift.rearWheels = rear;
        (drift.rearSlowDriftStiffness, drift.rearMedDriftStiffness, drift.rearHighDriftStiffness) = (2, 1.5f, 1);
        (drift.frontSlowDriftStiffness, drift.frontMedDriftStiffness, drift.frontHighDriftStiffness) = (2.6f, 2.4f, 2.2f);
        drift.removeDampingValue = 2;

        player.AddComponent<Aerodynamics>();
        var airControl = player.AddComponent<AirControl>();
        // All four wheels, front pair first.
        airControl.wheels = front.Concat(rear).ToArray();
        airControl.ControlPower = 1000;
        player.AddComponent<SpiderSteering>();
        player.AddComponent<AudioSource>();
        // The sound reads the engine and the automatic gearbox; its pitch curve and both
        // speedometer curves start with no keys.
        var sound = player.AddComponent<EngineSound>();
        (sound.carEngine, sound.gearBox, sound.curve) = (engine, gearBox, new AnimationCurve());
        (sound.minRPM, sound.maxRPM, sound.minPitch, sound.maxPitch) = (1000, 8000, 0.5f, 2);
        var speedometer = player.AddComponent<SpeedoMeterOutput>();
        (speedometer.RpmTo360Curve, speedometer.RpmTo360Curve_b) = (new AnimationCurve(), new AnimationCurve());

        // Cameras.
        var follow = Make("FollowCamera", 0, 3, -6).AddComponent<CameraFollow>();
        (follow.target, follow.xOffset, follow.yOffset, follow.zOffset) = (player.transform, 0, 3, -6);
        // The follow and centre cameras start at the same offset (0, 3, -6) they keep from the
        // player, who stands at the origin.
        var center = Make("CenterCamera", 0, 3, -6).AddComponent<CenterCamera>();
        (center.target, center.xOffset, center.yOffset, center.zOffset, center.rotationSpeed) = (player.transform, 0, 3, -6, 0.1f);
        var chase = Make("ChaseCamera", 0, 2, -6).AddComponent<CameraCenterMovment>();
        (chase.car, chase.height, chase.moveSpeed) = (player.transform, 2, 1);
        Make("ShakeCamera", 0, 5, -10).AddComponent<CamShake>();

        // Police, patrol and traffic.
        var gameLogic = Make("GameLogic", 0, 0, 0).AddComponent<GameLogic>();
        // Police drivers reach the player's car through this object.
        gameLogic.playerCar = player;
        // The chasing police starts 40 units behind the player and is the only car with sensors;
        // the patrol wanders from x = -50.
        Police("Police", 0, -40, "PoliceWheel", AI_PoliceBehaviour.CHASING, gameLogic, true);
        Police("Patrol", -50, 0, "PatrolWheel", AI_PoliceBehaviour.WANDERING, gameLogic, false);
        var traffic = AiCar("Traffic", 50, 0, "AI_Npc", "TrafficWheel");
        var nodes = new[] { Make("Node1", 50, 0, 30), Make("Node2", 80, 0, 60), Make("Node3", 80, 0, 100) }
            .Select(node => node.AddComponent<AI_StreetNode>()).ToArray();
        // Node i leads to node (i + 1) % 3: Node1 goes to Node2, Node2 to Node3, and Node3 back to
        // Node1. Only Node3 is marked final.
        for (int i = 0; i < 3; i++) nodes[i].nextNode = nodes[(i + 1) % 3].transform;
        nodes[2].isFinal = true;
        // The traffic car starts heading for Node1.
        var npc = traffic.AddComponent<AI_NpcDriver>();
        (npc.carEngine, npc.maxSteer, npc.targetNode) = (traffic.GetComponent<AI_CarEngine>(), 50, nodes[0].transform);

        var obstacle = Make("Obstacle", 0, 0, 20);
        obstacle.AddComponent<Collider>();
        // The obstacle carries ChangeTag, with one collider on itself and another on a child one
        // unit up.
        obstacle.AddComponent<ChangeTag>();
        Make("ObstaclePart", 0, 1, 0, obstacle).AddComponent<Collider>();
        // A root area tagged for braking, 30 units behind the origin.
        Make("BrakingArea", 0, 0, -30, null, "AI_BrakingArea").AddComponent<Collider>();
        Make("WanderPoint", -50, 0, 50).AddComponent<AI_WanderPos>();

        // Showroom.
        var turntable = Make("Turntable", 100, 0, 100).AddComponent<Rotate>();
        turntable.rotateSpeed = 30;
        // A child of the turntable, so it turns with it.
        var showCar = Make("ShowCar", 0, 0, 0, turntable.gameObject);
        // The pivot sits on the turntable's spot, and the SwipeMount under it lies at world (100,
        // 2, 94). Turning the pivot therefore orbits the mount around the show car.
        var pivot = Make("SwipePivot", 100, 0, 100).AddComponent<CameraController>();
        pivot.rotateSpeed = 2;
        Make("SwipeMount", 0, 2, -6, pivot.gameObject);
        var blackScreen = Make("BlackScreen", 0, 0, 0).AddComponent<Image>();
        var garage = Make("GarageCamera", 90, 3, 90).AddComponent<GarageCamera>();
        garage.positions = new[] { Make("CamPos0", 95, 2, 100), Make("CamPos1", 105, 2, 100), Make("CamPos2", 100, 2, 94) }
            .Select(position => position.transform).ToArray();
        garage.car = showCar.transform;
        // Find returns the first object named SwipeMount, which is the one made above.
        garage.camParents = new[] { GameObject.Find("SwipeMount").transform };
        // Each track pairs a start transform with an end transform.
        garage.animTracks = new[]
        {
            new AnimTrack(Make("Shot1Start", 90, 3, 90).transform, Make("Shot1End", 110, 3, 90).transform),
            new AnimTrack(Make("Shot2Start", 110, 3, 110).transform, Make("Shot2End", 90, 3, 110).transform),
        };
        (garage.camMoveSpeed, garage.animSpeed, garage.resumeAnimSpeed) = (5, 1, 5);
        (garage.blackScreen, garage.camControl) = (blackScreen, pivot);
    }

    /// <summary>Runs one command; what it prints goes to standard output.</summary>
    public static void Execute(string line)
    {
        // Runs of spaces count as one separator; tabs and other whitespace stay inside the words.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines do nothing.
        if (words.Length == 0) return;
        try
        {
            string command = words[0];
            // Find gives null for a name no object has; the checks below decide which commands
            // need these objects.
            GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
            GameObject other = words.Length > 2 ? GameObject.Find(words[2]) : null;
            if (command == "press" || command == "release")
            {
                // An unknown key name makes Enum.Parse throw, and the catch prints it.
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), command == "press");
            }
            else if (command == "mouse")
            {
                Input.mouseX = Number(words[1]);
            }
            else if (command == "step")
            {
                // step N runs N frames of 0.02 s each; zero or a negative count runs none.
                for (int i = int.Parse(words[1], Invariant); i > 0; i--) EngineLoop.RunFrame();
            }
            else if (command == "click")
            {
                // The first word splits at dots into type and method names; the remaining words
                // are the arguments.
                Click(words[1].Split('.'), words.Skip(2).ToArray());
            }
            else if (target == null || other == null && (command is "enter" or "exit" || command == "ground" && words[2] != "air"))
            {
                Console.WriteLine($"unknown command or object: {line}");
            }
            else if (command == "speed")
            {
                // Converts km/h to m/s: 72 gives 20.
                float metresPerSecond = Number(words[2]) / 3.6f;
                target.GetComponent<Rigidbody>().velocity = target.transform.forward * metresPerSecond;
                foreach (var wheel in Wheels(target.transform))
                {
                    // Sets the wheel RPM that matches the speed: at 20 m/s with radius 0.5 the
                    // circumference is about 3.14, so 20 / 3.14 * 60 is about 382.
                    wheel.rpm = metresPerSecond / (2 * MathF.PI * wheel.radius) * 60;
                }
            }
            else if (command == "ground")
            {
                // ground Player air finds no object named air, so the wheels get a null ground.
                Collider ground = other?.GetComponent<Collider>();
                foreach (var wheel in Wheels(target.transform)) wheel.ground = ground;
            }
            else if (command == "place")
            {
                // Height stays; only x and z are set.
                target.transform.position = new Vector3(Number(words[2]), target.transform.position.y, Number(words[3]));
            }
            else if (command == "turn")
            {
                // Sets the yaw in degrees and clears any pitch or roll.
                target.transform.rotation = Quaternion.Euler(new Vector3(0, Number(words[2]), 0));
            }
            else if (command == "enter" || command == "exit")
            {
                string message = command == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
                // Calls the method on every script of the target, passing the other object's
                // collider, which is null if it has none.
                target.SendMessage(message, other.GetComponent<Collider>());
            }
            else if (command == "show")
            {
                Show(target);
            }
            else
            {
                Console.WriteLine($"unknown command or object: {line}");
            }
        }
        catch (Exception error)
        {
            // Methods run by reflection wrap their exceptions in TargetInvocationException, so the
            // inner message is the real error. This covers clicks, SendMessage and the lifecycle
            // calls.
            Console.WriteLine($"error in '{line}': {(error.InnerException ?? error).Message}");
        }
    }

    /// <summary>
    /// Invariant parsing: a comma is never a decimal point.
    /// </summary>
    static float Number(string text) => float.Parse(text, Invariant);

    /// <summary>
    /// The float case must come before IFormattable, which floats also implement. Floats print with
    /// up to four decimals, so 2.50001 prints 2.5 and 1/3 prints 0.3333. A friction curve prints
    /// only its stiffness, and null prints as empty text.
    /// </summary>
    static string Format(object value) => value switch
    {
        float number => number.ToString("0.####", Invariant),
        Vector3 v => $"({Format(v.x)}, {Format(v.y)}, {Format(v.z)})",
        Color c => $"({Format(c.r)}, {Format(c.g)}, {Format(c.b)}, {Format(c.a)})",
        WheelFrictionCurve curve => Format(curve.stiffness),
        IFormattable number => number.ToString(null, Invariant),
        _ => value?.ToString(),
    };

    static IEnumerable<WheelCollider> Wheels(Transform car)
    {
        // Enumerating a Transform gives only its direct children, so deeper colliders are not
        // found; the wheels built by Axles are direct children.
        foreach (Transform child in car)
        {
            var wheel = child.GetComponent<WheelCollider>();
            if (wheel != null) yield return wheel;
        }
    }

    /// <summary>What a UI button's On Click does: calls the public method on the scene's component of that type.</summary>
    static void Click(string[] typeAndMethod, string[] arguments)
    {
        // Takes the first script in scene order whose class name matches; a later object with the
        // same script is never reached.
        var script = GameObject.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(component => component.GetType().Name == typeAndMethod[0]);
        // Needs exactly Type.Method. GetMethod finds public methods only and throws on an
        // overloaded name, which Execute reports.
        MethodInfo method = typeAndMethod.Length == 2 ? script?.GetType().GetMethod(typeAndMethod[1]) : null;
        if (method == null)
        {
            Console.WriteLine($"unknown button: {string.Join('.', typeAndMethod)}");
            return;
        }
        // Zip stops at the shorter list, so extra arguments are dropped and too few make Invoke
        // throw a parameter count error. Each text is converted to its parameter's type, so 2
        // becomes the int 2.
        object[] values = method.GetParameters().Zip(arguments, (parameter, text) =>
            Convert.ChangeType(text, parameter.ParameterType, Invariant)).ToArray();
        method.Invoke(script, values);
    }

    /// <summary>The object's Inspector: its pose, then each plain value of its components.</summary>
    static void Show(GameObject target)
    {
        Console.WriteLine($"position = {Format(target.transform.position)}");
        // Euler angles print between 0 and 360 degrees.
        Console.WriteLine($"rotation = {Format(target.transform.rotation.eulerAngles)}");
        foreach (var component in target.GetComponents<Component>())
        {
            Type type = component.GetType();
            // Static members are listed too, under each component that declares them.
            var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            foreach (MemberInfo member in type.GetFields(flags).Concat<MemberInfo>(type.GetProperties(flags)))
            {
                var field = member as FieldInfo;
                var property = member as PropertyInfo;
                Type valueType = field?.FieldType ?? property.PropertyType;
                // Members declared on Component itself, such as tag, are skipped. Only numbers,
                // bools, enums, strings, vectors, colours and friction curves print.
                if (member.DeclaringType != typeof(Component) && (valueType.IsPrimitive || valueType.IsEnum || valueType == typeof(string)
                    || valueType == typeof(Vector3) || valueType == typeof(Color) || valueType == typeof(WheelFrictionCurve)))
                {
                    // One line per member, such as CarEngine.maxSteeringAngle = 30 after
                    // BuildScene.
                    Console.WriteLine($"{type.Name}.{member.Name} = {Format(field != null ? field.GetValue(component) : property.GetValue(component))}");
                }
            }
        }
    }
}
