using System.Collections.Generic;
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Messages;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.Tutorial;
using UnityEngine;

namespace Start
{
    /// <summary>The story's prefabs: the town's people, quest zones and set pieces, letters, festivals, the bed, tutorial messages.</summary>
    public static partial class Prefabs
    {
        private static readonly Dictionary<string, GameObject> Story = new Dictionary<string, GameObject>();

        /// <summary>Made once by name; later calls hand back the same prefab. Those that hold a scene's data assets are made with each scene.</summary>
        private static GameObject Once(string name, System.Action<GameObject> build, bool keep = true) =>
            keep && Story.TryGetValue(name, out GameObject p) ? p : Story[name] = Host.CreatePrefab(name, build);

        /// <summary>A child object at a world place (prefabs are instantiated at the origin, so local is world).</summary>
        private static Transform At(GameObject parent, string name, string place)
        {
            Transform t = Kit.Object(name, parent.transform).transform;
            t.localPosition = Scenes.StoryPlaces[place];
            return t;
        }

        /// <summary>A 3 m trigger box: what the player walks into.</summary>
        public static void TriggerBox(GameObject go)
        {
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(3f, 3f, 3f);
        }

        /// <summary>A town NPC: its controller with its data, walking on a navigation agent, its face and a solid body on the NPC layer, and what leads it once married to the player.</summary>
        public static GameObject Npc(NpcLogicData data) => Once(data.GetNpcId.ToString(), go =>
        {
            go.layer = GameLayers.Npc;
            go.tag = "Npc";
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<UnityEngine.AI.NavMeshAgent>();
            go.AddComponent<Animator>();
            var npc = go.AddComponent<NpcController>();
            Kit.Set(npc, "myNpcLogicData", data);
            Kit.Set(npc, "navMeshAgent", go.GetComponent<UnityEngine.AI.NavMeshAgent>());
            Kit.Set(npc, "myTransform", go.transform); // its own body (a field the game fills itself when empty)
            Kit.Set(npc, "myAnimator", go.GetComponent<Animator>());
            Kit.Array(npc, "faceTextures", 5);
            var married = go.AddComponent<NpcMarriedController>();
            Kit.Set(married, "_npcController", npc);
            Kit.Set(married, "navMeshAgent", go.GetComponent<UnityEngine.AI.NavMeshAgent>());
        }, false);

        /// <summary>A prop the player looks at and interacts with: its interaction (kind, prefab id; -1 for one fixed in the scene) on the prop layer.</summary>
        public static GameObject Prop(string name, InteractionType kind, int prefabId, System.Action<GameObject> more = null, bool keep = true) => Once(name, go =>
        {
            go.layer = GameLayers.Prop;
            go.AddComponent<BoxCollider>();
            var prop = go.AddComponent<InteractionHandler>();
            Kit.Set(prop, "interactionType", kind);
            Kit.Set(prop, "prefabInstanceId", prefabId);
            Kit.Set(prop, "fixedInScene", prefabId < 0);
            more?.Invoke(go);
        }, keep);

        /// <summary>A bed in the scene: lying down opens the sleep window.</summary>
        public static GameObject Bed => Prop("Bed", InteractionType.BedToSleep, -1,
            go => Kit.Set(go.GetComponent<InteractionHandler>(), "componentBed", go.AddComponent<PropComponentBed>()));

        /// <summary>A letter in the mailbox: reading it keeps the message in the log.</summary>
        public static GameObject Letter(MessageData message) => Prop("Letter" + message.GetMessageId, InteractionType.StartChat, 0, go =>
        {
            var chat = new PropChatData();
            chat.SetChatTextCodes(new string[0]);
            Kit.Set(chat, "_messageDataRef", message);
            Kit.Set(go.GetComponent<InteractionHandler>(), "chatDataList", chat);
        }, false);

        /// <summary>A quest's walk-in zones, one a phase in order: each needs the quest at the phase before it.</summary>
        public static GameObject QuestTriggers(string name, QuestData quest, params string[] zones) => Once(name, go =>
        {
            for (int i = 0; i < zones.Length; i++)
            {
                GameObject zone = At(go, zones[i], zones[i]).gameObject;
                TriggerBox(zone);
                var trigger = zone.AddComponent<QuestTrigger>();
                Kit.Set(trigger, "questToLoad", quest);
                Kit.Set(trigger, "questPhaseToRun", i);
                Kit.Set(trigger, "requiredFinishedQuests", i == 0 ? new QuestTriggerData[0]
                    : new[] { new QuestTriggerData { QuestDataRequired = quest, MinimumPhaseRequired = i - 1 } });
                // The first zone also teaches how quests work (a tutorial message, once).
                if (i == 0) Kit.Set(trigger, "tutorialMsgId", new List<string> { "quests_zone" });
                if (i == 0) Kit.Set(trigger, "tutorialType", TutorialType.Region_PlayerIsland);
            }
        }, false);

        /// <summary>
        /// The lookout's set piece: the camera flies to the view, the elder waits at the lookout and the rock on the
        /// path is hidden until the quest's next phase; then the camera comes back to the player.
        /// </summary>
        public static GameObject LookoutSetPiece => Once("LookoutSetPiece", go =>
        {
            var camera = Kit.Add<QuestCustomMoveCamera>("CameraToView", go.transform);
            Kit.Set(camera, "targetTransform", At(go, "LookoutView", "LookoutView"));
            Kit.Set(camera, "timerToFinish", 3f);
            var elder = Kit.Add<QuestCustomNpc>("ElderAtLookout", go.transform);
            foreach ((string f, object v) in new (string, object)[] { ("npcToGet", CharacterIds.Elder), ("questIdOnStart", 5), ("questPhaseOnStart", 0),
                ("questIdOnEnd", 5), ("questPhaseOnEnd", 1), ("positionToMoveNpc", At(go, "LookoutElderSpot", "LookoutElderSpot")) })
                Kit.Set(elder, f, v);
            var rock = Kit.Add<QuestCustomProp>("RockHidden", go.transform);
            foreach ((string f, object v) in new (string, object)[] { ("propNameToSearch", "LookoutRock"), ("disableTheProp", true),
                ("questIdOnEnd", 5), ("questPhaseOnEnd", 1), ("propSelected", null) }) // the rock is found by name at run time
                Kit.Set(rock, f, v);
        });

        public static GameObject CameraBackToPlayer => Once("CameraBackToPlayer", go =>
        {
            var camera = go.AddComponent<QuestCustomMoveCamera>();
            Kit.Set(camera, "moveBackToPlayer", true);
            Kit.Set(camera, "timerToFinish", 1f);
        });

        /// <summary>
        /// A festival: the square's objects, where the people (by CharacterIds) and the players stand, what everyone
        /// looks at in the end. A wedding adds its ceremony: the spouse walking to the altar, the vows' windows, and the
        /// altar's walk-in zone that ends the day.
        /// </summary>
        public static GameObject Festival(GameEventData data, bool wedding) => Once(data.name, go =>
        {
            int people = (int)CharacterIds.Pilot + 1;
            var handler = go.AddComponent<GameEventHandler>();
            Kit.Set(handler, "_gameEventData", data);
            Kit.Set(handler, "_npcPositions", Enumerable.Range(0, people).Select(i =>
            {
                Transform spot = At(go, "Spot" + i, "FestivalSquare");
                spot.localPosition += new Vector3(i - people / 2, 0f, 4f);
                return spot;
            }).ToArray());
            Kit.Set(handler, "_npcAnimationToPlay", new int[people]);
            Kit.Set(handler, "_playersStartingPositions", new[] { At(go, "PlayerStart0", "FestivalSquare"), At(go, "PlayerStart1", "FestivalSquare") });
            Kit.Set(handler, "_targetForEveryoneToLook", At(go, "Stage", "FestivalSquare"));
            Kit.Set(handler, "_timerToFinishItAll", 10f);
            if (!wedding) return;
            GameObject altar = At(go, "Altar", "FestivalSquare").gameObject;
            altar.transform.localPosition += new Vector3(0f, 0f, 2.5f);
            TriggerBox(altar);
            altar.AddComponent<GameEventTriggerCinematic>();
            var ceremony = go.AddComponent<GameEventWeddingScripted>();
            Kit.Set(ceremony, "_gameEventHandler", handler);
            Kit.Set(ceremony, "_clothesIdPlayer", 1);
            Kit.Set(ceremony, "_finalTimerToFinishEvent", 3f);
            var spouses = new GameObject[people];
            foreach (CharacterIds id in new[] { CharacterIds.Herbalist, CharacterIds.Elder })
            {
                var walk = Kit.Add<GameEventWeddingNpcToMarry>(id + "AtWedding", go.transform);
                walk.transform.localPosition = Scenes.StoryPlaces["FestivalSquare"] + new Vector3(2f, 0f, 1f);
                Kit.Set(walk, "_weddingScripted", ceremony);
                Kit.Set(walk, "navMeshAgent", walk.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>());
                Kit.Set(walk, "navMeshTarget", At(go, id + "AltarSpot", "FestivalSquare"));
                Kit.Set(walk, "_myAnimator", walk.gameObject.AddComponent<Animator>());
                spouses[(int)id] = walk.gameObject;
            }
            Kit.Set(ceremony, "_npcToMarry", spouses);
            Kit.Set(ceremony, "_uiChatWindows", Enumerable.Range(0, 2).Select(i =>
            {
                var vow = Kit.Add<TMPro.TextMeshProUGUI>("WeddingVow" + i, go.transform);
                vow.text = i == 0 ? "Do you take each other, today and always?" : "We do!";
                return vow.gameObject;
            }).ToArray());
        }, false);

        /// <summary>A tutorial message's window (text, background, picture and video slots).</summary>
        public static GameObject TutorialMessage => Once("TutorialMessage", go => go.AddComponent<TutorialMsgHandler>());
    }
}
