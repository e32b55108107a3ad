/*
 * Builds an endless track of world segments ahead of the camera and keeps it centred near the
 * origin. Each frame Update asks AddRandomSegmentIfNeeded for a segment; when one is added,
 * MoveWorld shifts the world back along z and retires old segments to a pending list that
 * RemoveSegment trims. The current WorldTemplate picks a list by distance travelled and a prefab
 * by weighted chance. PushWorld suspends a whole world on a stack and PopWorld brings it back,
 * with WorldState holding each world's segments, root and saved positions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SIS;

public class WorldSpawner : SingletonBehavior<WorldSpawner> {
    /// <summary>
    /// Everything belonging to one world. As a struct it is copied by Push and Pop, so changes must
    /// be made through the _currentState field itself; a local copy would lose them. The lists and
    /// dictionary are shared between copies.
    /// </summary>
    private struct WorldState {
        public readonly List<WorldSegment> Segments;
        public WorldSegment LastSegment;
        public readonly List<WorldSegment> SegmentsToDelete;
        public float LongestDistance;
        public WorldSegment LastPrefab;
        public readonly Transform Transform;
        public WorldTemplate Template;

        private readonly Dictionary<MovingWorldBehaviour, Vector3> _movePos;
        private Vector3 _playerPos;

        public WorldState(int worldNum, WorldTemplate template) {
            Segments = new List<WorldSegment>();
            LastSegment = null;
            SegmentsToDelete = new List<WorldSegment>();
            LongestDistance = 0.0f;
            LastPrefab = null;

            // Add a correct parent for further gameobjects.
            Transform = new GameObject("Instance " + worldNum).transform;
            // The root sits under the spawner singleton, so Instance must exist first; hiding this
            // root hides the whole world.
            Transform.parent = Instance.transform;
            Transform.localPosition = Vector3.zero;

            Template = template;

            _movePos = new Dictionary<MovingWorldBehaviour, Vector3>();
            _playerPos = Vector3.zero;
        }

        public void Store() {
            List<MovingWorldBehaviour> movingWorlds = MovingWorldBehaviour.List;
            for (int i = 0; i < movingWorlds.Count; i++) {
                // Inactive objects and the player are skipped here; the player's position is saved
                // separately below.
                if (movingWorlds[i].gameObject.activeInHierarchy && !(movingWorlds[i] is PlayerController)) {
                    _movePos[movingWorlds[i]] = movingWorlds[i].transform.position;
                }
            }

            _playerPos = MovingWorldSingletonBehaviour<PlayerController>.Instance.transform.position;
        }

        public void Load() {
            for (int i = 0; i < _movePos.Count; i++) {
                KeyValuePair<MovingWorldBehaviour, Vector3> move = _movePos.ElementAt(i);
                move.Key.transform.position = move.Value;
            }

            _movePos.Clear();

            MovingWorldSingletonBehaviour<PlayerController>.Instance.transform.position = _playerPos;
        }
    }

    [SerializeField, HideInInspector, Tooltip("The default list of world segments to use.")]
    private WorldTemplate _template;

    private readonly Stack<WorldState> _hiddenWorlds = new Stack<WorldState>();
    [SerializeField, Tooltip("How many segments to keep around after they've left the screen.")]
    private int _keepSegments = 4;

    private WorldState _currentState;

    private int worldSelected = 1;

    public WorldTemplate Template {
        get {
            return _template;
        }
        set {
            // The template is refused, with an error logged and the old one kept, when it is null,
            // has no lists, or its first list has no segments.
            if (value == null || value.Lists.Count == 0 || value.Lists[0].List.Segments.Count == 0) {
                Debug.LogError("Can't assign empty world template to world spawner.");
                return;
            }

            _template = value;
            _currentState.Template = value;
        }
    }

    public WorldSegment LastSegment {
        get {
            return _currentState.LastSegment;
        }
    }

    public static List<VoxelStructure> Structures {
        get {
            List<VoxelStructure> structures = new List<VoxelStructure>(Instance._currentState.Segments.Count + Instance._currentState.SegmentsToDelete.Count);

            for (int i = 0; i < Instance._currentState.Segments.Count; i++) {
                structures.Add(Instance._currentState.Segments[i].GetComponent<VoxelStructure>());
            }

            for (int i = 0; i < Instance._currentState.SegmentsToDelete.Count; i++) {
                structures.Add(Instance._currentState.SegmentsToDelete[i].GetComponent<VoxelStructure>());
            }

            return structures;
        }
    }

    protected void Start() {
        // A stored value of 0 is taken as no selection and becomes world 1.
        worldSelected = DBManager.GetPlayerData("worldSelected").AsInt;
        if (worldSelected == 0) {
            worldSelected = 1;
        }

        // A missing tutID key means a first run: the tutorial world is forced, the key is saved as
        // 0 and an event is sent to a scene object found by name. An existing key other than 99
        // also forces the tutorial.
        if (PlayerPrefs.HasKey("tutID")) {
            if (PlayerPrefs.GetInt("tutID") != 99) {
                worldSelected = 100; //Tutorial world's index
            }
        } else {
            worldSelected = 100; //Tutorial world's index
            PlayerPrefs.SetInt("tutID", 0);
            PlayerPrefs.Save();

            GameObject.Find("Flurry").SendMessage("registerEventName", "TutorialStart");
            Debug.Log("TutorialStart");
        }

        // If GetWorld returns null, the setter refuses it and the serialized _template stays in
        // use.
        Template = WorldTemplate.GetWorld(worldSelected);
        _currentState = new WorldState(worldSelected, Template);

        Reset();

        if (_currentState.Template.Lists.Count == 0) {
            Debug.LogError("No segment lists assigned.");
            return;
        }

        for (int i = 0; i < _currentState.Template.Lists[0].List.Segments.Count; i++) {
            WorldSegment segment = _currentState.Template.Lists[0].List.Segments[i].Segment;

            PlayerSpawner[] spawners = segment.GetComponentsInChildren<PlayerSpawner>(true);

            if (spawners.Length == 0) {
                Debug.LogError("No player spawner in segment: " + segment.name, segment);
            }
        }
    }

    /// <summary>
    /// Resets the camera, destroys the world and player, then adds segments until
    /// AddRandomSegmentIfNeeded declines.
    /// </summary>
    public void Reset() {
        MovingWorldSingletonBehaviour<PlayerCamera>.Instance.Reset();

        Clear();

        while (AddRandomSegmentIfNeeded());
    }

    public void Activate() {
        gameObject.SetActive(true);
        MovingWorldSingletonBehaviour<PlayerCamera>.Instance.tag = "MainCamera";
        MovingWorldSingletonBehaviour<PlayerCamera>.Instance.enabled = true;
        MovingWorldSingletonBehaviour<PlayerCamera>.Instance.gameObject.SetActive(true) ;
        WorldMovement.Restart();
        GuiController.Instance.ShowIngameGui();
    }

    /// <summary>
    /// Segments are deactivated first because Destroy only acts at the end of the frame. Passing
    /// false keeps the player, as PopWorld does.
    /// </summary>
    public void Clear(bool removePlayer = true) {
        while (_currentState.Segments.Count > 0) {
            _currentState.Segments[0].gameObject.SetActive(false);
            Destroy(_currentState.Segments[0].gameObject);
            _currentState.Segments.RemoveAt(0);
        }
        while (_currentState.SegmentsToDelete.Count > 0) {
            _currentState.SegmentsToDelete[0].gameObject.SetActive(false);
            Destroy(_currentState.SegmentsToDelete[0].gameObject);
            _currentState.SegmentsToDelete.RemoveAt(0);
        }

        if (MovingWorldSingletonBehaviour<PlayerController>.IsInstantiated && removePlayer) {
            MovingWorldSingletonBehaviour<PlayerController>.Instance.gameObject.SetActive(false);
            Destroy(MovingWorldSingletonBehaviour<PlayerController>.Instance.gameObject);
        }

        if (LastSegment != null) {
            LastSegment.gameObject.SetActive(false);
            Destroy(LastSegment.gameObject);
        }

        _currentState.LastSegment = null;
        _currentState.LongestDistance = 0.0f;

        System.GC.Collect();
    }

    public void MoveWorld() {
        // Needs at least one active segment. The union of their bounds gives the track's centre:
        // bounds spanning z 0 to 60 give zPos 30, so every child moves back by 30 and the track
        // spans -30 to 30.
        Bounds totalBounds = _currentState.Segments[0].SegmentBounds;
        for (int i = 1; i < _currentState.Segments.Count; i++) {
            totalBounds.Encapsulate(_currentState.Segments[i].SegmentBounds);
        }

        float zPos = totalBounds.center.z;
        for (int i = 0; i < _currentState.Transform.childCount; i++) {
            _currentState.Transform.GetChild(i).localPosition += Vector3.back * zPos;
        }

        // Objects outside the world root receive the same shift through OnWorldMoved.
        List<MovingWorldBehaviour> objects = MovingWorldBehaviour.List;
        for (int i = 0; i < objects.Count; i++) {
            objects[i].OnWorldMoved(zPos);
        }

        RemoveOldSegmentIfNeeded();
    }

    public static bool movingWorld = false;

    private void Update() {
        if (AddRandomSegmentIfNeeded()) {
            movingWorld = true;
            MoveWorld();
            Invoke("waitAndEnableMovingWorld", 0.3f);
        }
    }

    private void waitAndEnableMovingWorld() {
        movingWorld = false;
    }

    /// <summary>
    /// Returns true when a segment was added. With none yet, one is always added; otherwise only
    /// while the newest segment's bounds touch the camera frustum, capped at 100.
    /// </summary>
    private bool AddRandomSegmentIfNeeded() {
        if (LastSegment == null) {
            AddRandomSegment();
            return true;
        }

        Bounds bounds = LastSegment.SegmentBounds;

        if (!GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(MovingWorldSingletonBehaviour<PlayerCamera>.Instance.ActiveCamera), bounds)) {
            return false;
        }

        if (_currentState.Segments.Count > 100) {
            Debug.LogError("Too many segments added!");
            return false;
        }

        AddRandomSegment();
        return true;
    }

    private void RemoveOldSegmentIfNeeded() {
        // Tests the last entry in Segments against the camera view and, if it is outside, retires
        // the first entry.
        Bounds bounds = _currentState.Segments[_currentState.Segments.Count - 1].SegmentBounds;

        if (!GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(MovingWorldSingletonBehaviour<PlayerCamera>.Instance.ActiveCamera), bounds)) {
            RemoveSegment();
        }
    }

    private void AddRandomSegment() {
        // The last list is the fallback when no limit covers the distance so far; otherwise the
        // qualifying list with the smallest MaximumDistance wins. With limits 100 and 300, factor
        // 1 and LongestDistance 150, only 300 qualifies.
        SegmentList segmentList = _currentState.Template.Lists[_currentState.Template.Lists.Count - 1].List;
        float minimumDistance = float.MaxValue;
        for (int i = 0; i < _currentState.Template.Lists.Count; i++) {
            if (_currentState.LongestDistance <= _currentState.Template.Lists[i].MaximumDistance * WorldMovement.DistanceFactor) {
                if (minimumDistance > _currentState.Template.Lists[i].MaximumDistance) {
                    segmentList = _currentState.Template.Lists[i].List;
                    minimumDistance = _currentState.Template.Lists[i].MaximumDistance;
                }
            }
        }

        // Only weights from index 1 on are summed; entry 0 has no weight and is the starting
        // candidate.
        float chance = 0.0f;
        for (int i = 1; i < segmentList.Segments.Count; i++) {
            chance += segmentList.Segments[i].Chance;
        }

        WorldSegment segment = segmentList.Segments[0].Segment;
        chance = Random.Range(0.0f, chance);
        // Weights are subtracted from the roll until it goes negative: with weights 2 and 3 and a
        // roll of 1.5, entry 1 reaches -0.5 and is chosen. An entry equal to LastPrefab is passed
        // over, keeping the previous candidate.
        for (int i = 1; i < segmentList.Segments.Count; i++) {
            chance -= segmentList.Segments[i].Chance;
            if (_currentState.LastPrefab != segmentList.Segments[i].Segment) {
                segment = segmentList.Segments[i].Segment;
            }
            if (chance < 0.0f) {
                break;
            }
        }

        // The random segment.
        _currentState.LastPrefab = segment;
        AddSegment(segment);
    }

    private void AddSegment(WorldSegment segment) {
        Vector3 position = Vector3.zero;

        // Puts the new segment's SegmentStart on the previous SegmentEnd: last segment at z 0 with
        // its end at 20, and a prefab rooted at 0 with its start at -10, give z 30. On a wrong
        // anchor count the segment goes to the origin.
        if (LastSegment != null) {
            // Determine locations of the last segments "end" "anchor" and this segment's "begin" anchor.
            SegmentEnd[] end = LastSegment.GetComponentsInChildren<SegmentEnd>(true);
            SegmentStart[] start = segment.GetComponentsInChildren<SegmentStart>(true);
            if (end.Length != 1) {
                Debug.LogError("Wrong number of SegmentEnd blocks in prefab " + LastSegment.name + ". Expected 1, found " + end.Length);
            } else if (start.Length != 1) {
                Debug.LogError("Wrong number of SegmentStart blocks in prefab " + segment.name + ". Expected 1, found " + start.Length);
            } else {
                Vector3 rootToEnd = end[0].transform.position - LastSegment.transform.position;
                Vector3 startToRoot = segment.transform.position - start[0].transform.position;

                position = LastSegment.transform.position + rootToEnd + startToRoot;
            }
        }

        _currentState.LastSegment = Instantiate(segment, position, new Quaternion()) as WorldSegment;
        LastSegment.transform.parent = _currentState.Transform;
        _currentState.Segments.Add(LastSegment);

        _currentState.LongestDistance += LastSegment.SegmentBounds.size.z;
    }

    private void RemoveSegment() {
        // Trims pending segments to _keepSegments at once, then adds the oldest active one, so
        // with the default 4 at most 5 remain. Needs a non-empty Segments.
        while (_currentState.SegmentsToDelete.Count > _keepSegments) {
            _currentState.SegmentsToDelete[0].gameObject.SetActive(false);
            DestroyImmediate(_currentState.SegmentsToDelete[0].gameObject);
            _currentState.SegmentsToDelete.RemoveAt(0);
        }

        _currentState.SegmentsToDelete.Add(_currentState.Segments[0]);
        _currentState.Segments.RemoveAt(0);
    }

    public static T RandomFromRange<T>(IList<T> options) {
        return options[Random.Range(0, options.Count)];
    }

    private static bool IslineSegmentVisibleFromCamera(Camera camera, Vector3 a, Vector3 b) {
        Plane[] frustum = GeometryUtility.CalculateFrustumPlanes(camera);

        Ray ray = new Ray(a, b - a);

        for (int i = 0; i < 6; i++) {
            float distA = frustum[i].GetDistanceToPoint(a);
            float distB = frustum[i].GetDistanceToPoint(b);

            if (distA < 0.0f && distB < 0.0f) {
                return false;
            }
            if (distA * distB > 0.0f) {
                continue;
            }

            float enter;
            frustum[i].Raycast(ray, out enter);

            if (distA < 0.0f) {
                a = ray.GetPoint(enter);
            } else {
                b = ray.GetPoint(enter);
            }
        }

        return true;
    }

    public void PushWorld(WorldTemplate newTemplate) {
        _currentState.Template = Template;
        _currentState.Transform.gameObject.SetActive(false);

        _currentState.Store();
        _hiddenWorlds.Push(_currentState);

        // The new root is numbered one above the stack depth and starts empty, so the next Update
        // adds a first segment.
        _currentState = new WorldState(_hiddenWorlds.Count + 1, newTemplate);
        // The spawner's template follows the new world, so a further push saves this one's.
        Template = newTemplate;

        PlayerController.End();
        MovingWorldSingletonBehaviour<PlayerCamera>.Instance.Reset();
    }

    public void PopWorld() {
        // Destroys this world's segments but keeps the player, hides its root, then makes the top
        // stacked world current with saved positions restored.
        Clear(false);
        _currentState.Transform.gameObject.SetActive(false);

        _currentState = _hiddenWorlds.Pop();
        _currentState.Load();

        _currentState.Transform.gameObject.SetActive(true);
        Template = _currentState.Template;
    }

    public void ResetGame() {
        while (_hiddenWorlds.Count > 0) {
            PopWorld();
        }

        Clear();
        Reset();
    }
}
