// The IntroScene scene's builder: four story scenes, the lines in seven languages, the title.
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static partial class Scenes {
        // One pack per language, in the order IntroManager.LanguageSetting reads them:
        // Korean, Japanese, German, French, Spanish, Russian, English.
        static readonly string[][] introLines = {
            new[] { "고요한 숲에 사슴과 늑대가 살았어요.", "둘은 꽃밭에서 만났어요.", "바람이 그림들을 흩어 놓았어요.", "둘은 함께 그림을 찾아 떠났어요." },
            new[] { "静かな森にシカとオオカミがいました。", "ふたりは花畑で出会いました。", "風が絵をちらしてしまいました。", "ふたりは絵をさがす旅に出ました。" },
            new[] { "Im stillen Wald lebten Hirsch und Wolf.", "Sie trafen sich zwischen den Blumen.", "Der Wind verwehte ihre Bilder.", "Gemeinsam zogen sie los, sie zu suchen." },
            new[] { "Un cerf et un loup vivaient dans la forêt.", "Ils se rencontrèrent parmi les fleurs.", "Le vent dispersa leurs images.", "Ensemble, ils partirent les chercher." },
            new[] { "Un ciervo y un lobo vivían en el bosque.", "Se conocieron entre las flores.", "El viento dispersó sus dibujos.", "Juntos partieron a buscarlos." },
            new[] { "В тихом лесу жили олень и волк.", "Они встретились среди цветов.", "Ветер развеял их рисунки.", "Вместе они отправились их искать." },
            new[] { "A deer and a wolf lived in a quiet forest.", "They met among the flowers.", "The wind scattered their pictures.", "Together they set out to find them." },
        };

        /// <summary>
        /// Builds the intro. The four hidden story scenes go to IntroManager in play order, with
        /// one line pack per language. Then come the title with its particles and LineArtAnimation,
        /// the text, the skip button and the fade.
        /// </summary>
        public static void Intro() {
            GameObject canvas = Build.Basics();
            Transform c = canvas.transform;
            IntroManager m = Build.UI("IntroManager", c, 0, 0, 1080, 1920).AddComponent<IntroManager>();

            // The story scenes start hidden; AnimationStart shows each in turn.
            GameObject s1 = Build.Hidden(Build.UI("IntroScene1", c, 0, 0, 1080, 1920));
            IntroScene1 i1 = s1.AddComponent<IntroScene1>();
            i1.myImage = Build.Img("Forest", s1.transform, 0, 300, 900, 900);
            // No particle settings are made here; each scene script is only given the component on
            // its own child object.
            i1.myParticle = Build.UI("Particle", s1.transform).AddComponent<ParticleSystem>();

            GameObject s2 = Build.Hidden(Build.UI("IntroScene2", c, 0, 0, 1080, 1920));
            IntroScene2 i2 = s2.AddComponent<IntroScene2>();
            i2.myImage_man = Build.Img("Deer", s2.transform, -300, 471, 400, 600);
            i2.myImage_girl = Build.Img("Wolf", s2.transform, 330, 447, 400, 600);
            i2.myRect_man = i2.myImage_man.rectTransform;
            i2.myRect_girl = i2.myImage_girl.rectTransform;
            i2.myParticle_flower = Build.UI("FlowerParticle", s2.transform).AddComponent<ParticleSystem>();
            i2.myParticle_wing = Build.UI("WingParticle", s2.transform).AddComponent<ParticleSystem>();

            GameObject s3 = Build.Hidden(Build.UI("IntroScene3", c, 0, 0, 1080, 1920));
            IntroScene3 i3 = s3.AddComponent<IntroScene3>();
            i3.myImage = Build.Img("Wind", s3.transform, 50, 20, 1200, 900);
            i3.myRect = i3.myImage.rectTransform;

            GameObject s4 = Build.Hidden(Build.UI("IntroScene4", c, 0, 0, 1080, 1920));
            IntroScene4 i4 = s4.AddComponent<IntroScene4>();
            i4.myImage = Build.Img("Journey", s4.transform, 50, 513, 1000, 800);
            i4.myRect = i4.myImage.rectTransform;
            i4.redParticle = Build.UI("RedParticle", s4.transform).AddComponent<ParticleSystem>();
            i4.blueParticle = Build.UI("BlueParticle", s4.transform).AddComponent<ParticleSystem>();
            // The array order is the showing order: forest, meeting, wind, journey. Each pack in
            // introLines likewise holds four lines in that order.
            m.introSceneSet = new[] { s1, s2, s3, s4 };

            // The pack count follows introLines, seven here. A new language needs a row there,
            // placed in the order IntroManager.LanguageSetting reads them.
            m.introLanguagePack = new IntroManager.IntroLanguage[introLines.Length];
            for (int i = 0; i < introLines.Length; i++) {
                m.introLanguagePack[i] = new IntroManager.IntroLanguage { langaugeSet = introLines[i] };
            }

            // The title's particle systems are separate from the story scenes' ones and start
            // hidden directly under the canvas.
            m.flowerParticle = Build.Hidden(Build.UI("TitleFlowerParticle", c)).AddComponent<ParticleSystem>();
            m.wingParticle = Build.Hidden(Build.UI("TitleWingParticle", c)).AddComponent<ParticleSystem>();

            // The title: its image, and the bicycle and words the LineArtAnimation moves.
            m.titleImage = Build.Img("Title", c, 0, 300, 900, 400);
            // Passing the title's GameObject to Build.Hidden makes the title start hidden. Its
            // RectTransform is kept as titleRect, the parent of the bicycle and the words.
            m.titleRect = Build.Hidden(m.titleImage.gameObject).GetComponent<RectTransform>();
            LineArtAnimation line = m.titleImage.gameObject.AddComponent<LineArtAnimation>();
            Image cycle = Build.Img("Cycle", m.titleRect, 370, -40, 200, 150);
            // LineArtAnimation's fields are filled by name through Build.Set.
            Build.Set(line, "cycleRect", cycle.rectTransform);
            Build.Set(line, "cycleImg", cycle);
            Build.Set(line, "cycleRunSprSet", Placeholders.Sprites("cycleRun", 4));
            Build.Set(line, "cycleStopSprSet", Placeholders.Sprites("cycleStop", 2));
            RectTransform[] words = new RectTransform[4];
            // The four words are 200 apart, at x -300, -100, 100 and 300 relative to the title.
            // Each is 180 wide, which leaves 20 between neighbours.
            for (int i = 0; i < words.Length; i++) words[i] = Build.Img("Word" + i, m.titleRect, -300 + i * 200, -50, 180, 120).rectTransform;
            Build.Set(line, "wordRectSet", words);
            Build.Set(line, "textColorSet", new[] { Color.white, new Color(1f, 0.8f, 0.6f), new Color(0.6f, 0.8f, 1f) });

            m.introText = Build.Txt("IntroText", c);
            m.introText.rectTransform.anchoredPosition = new Vector2(0, -500);
            // Build.Btn wires GoNextScene, and a second listener adds ButtonClickSound, so one tap
            // does both.
            Button skip = Build.Btn("SkipButton", c, m.GoNextScene, 400, -850, 200, 120);
            skip.onClick.AddListener(m.ButtonClickSound);
            // The fade image is created last, so as the canvas's last child it draws over
            // everything built before it.
            m.fadeInOutImg = Build.Img("Fade", c, 0, 0, 1080, 1920);
            // Only the canvas is passed to Filler.Fill here, whereas the Game scene also passes
            // its manager objects.
            Filler.Fill(canvas);
        }
    }
}
