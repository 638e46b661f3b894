// The finale unlock event and the ending on the character select screen.
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        static void CharacterSelectFinale(SelectSceneManager m, Transform c) {
            // The unlock event: its holder starts hidden; enabling it plays the reveal of the finale button.
            GameObject unlock = Build.Hidden(Build.UI("FinaleUnlockEvent", c, 0, 0, 1080, 1920));
            StartFinaleEvent ev = Build.Img("StartFinaleEvent", unlock.transform, 0, 0, 600, 600).gameObject.AddComponent<StartFinaleEvent>();
            ev.parentObj = unlock;
            ev.finaleBtnRect = (RectTransform)Build.Get(m, "afterStoryBtnRect");
            ev.myRect = (RectTransform)ev.transform;
            ev.myImg = ev.GetComponent<Image>();
            ev.eftObj1 = Build.Prefab("FinaleOpenEft1", typeof(ParticleSystem));
            ev.eftObj2 = Build.Prefab("FinaleOpenEft2", typeof(ParticleSystem));
            Build.Set(m, "finaleUnlockEventObj", unlock);

            // The ending: line effect, image holder, doors and exit button, all hidden until it plays.
            Build.Set(m, "endingLineEftRect", Build.Hidden(Build.Img("EndingLineEft", c, 0, 0, 0, 1360).gameObject).transform);
            Build.Set(m, "endingImgObj", Build.Hidden(Build.UI("EndingImage", c, 0, 0, 1080, 1920)));
            GameObject doors = Build.Hidden(Build.UI("EndingDoor", c, 0, 0, 1080, 1920));
            Build.Set(m, "leftDoorRect", Build.Img("LeftDoor", doors.transform, -500, 0, 1000, 1920).transform);
            Build.Set(m, "rightDoorRect", Build.Img("RightDoor", doors.transform, 500, 0, 1000, 1920).transform);
            Build.Set(m, "endingDoorObj", doors);
            Build.Set(m, "endingExitBtnObj", Build.Hidden(Build.Btn("EndingExitButton", c, m.EndingEventEnd, 0, -800, 300, 150).gameObject));

            // The ending prefab: four scenes of sprites, each hidden until its turn.
            EndingEvent e = Build.Prefab("EndingEvent", typeof(EndingEvent)).GetComponent<EndingEvent>();
            Transform s1 = EndingPart(e, "scene1_ParentObj", e.transform), s2 = EndingPart(e, "scene2_ParentObj", e.transform);
            Transform s3 = EndingPart(e, "scene3_ParentObj", e.transform), s4 = EndingPart(e, "scene4_ParentObj", e.transform);
            foreach (string n in new[] { "scene1_tree1", "scene1_tree2", "scene1_bush", "scene1_redSoul", "scene1_blueSoul" }) {
                Build.Set(e, n, EndingSprite(n, s1, 1).gameObject);
            }
            Build.Set(e, "plat", EndingSprite("plat", s2, 1));
            foreach (string n in new[] { "leap1_1", "leap1_2", "leap1_3", "leap2_1", "leap2_2", "leap2_3" }) Build.Set(e, n, EndingSprite(n, s2, 0));
            foreach (string n in new[] { "scene3_plat2", "scene3_tree" }) Build.Set(e, n, EndingSprite(n, s3, 0));
            foreach (string n in new[] { "scene4_tree", "scene4_human", "scene4_finText" }) Build.Set(e, n, EndingSprite(n, s4, 0));
            foreach (string n in new[] { "particle1", "particle2" }) EndingPart(e, n, s4).gameObject.AddComponent<ParticleSystem>();
            Build.Set(m, "endingEventObj", e.gameObject);
        }

        // A hidden child set as the ending's field of that name.
        static Transform EndingPart(EndingEvent e, string field, Transform parent) {
            GameObject go = Build.Hidden(new GameObject(field));
            go.transform.SetParent(parent, false);
            Build.Set(e, field, go);
            return go.transform;
        }

        static SpriteRenderer EndingSprite(string name, Transform parent, float alpha) {
            SpriteRenderer r = new GameObject(name, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            r.transform.SetParent(parent, false);
            r.sprite = Placeholders.Sprite(name);
            r.color = new Color(1, 1, 1, alpha);
            return r;
        }
    }
}
