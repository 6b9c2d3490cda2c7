/*
 * Runs the level editor without booting the game, on a hand-built scene, and checks how it lays
 * out a level. BuildEditorScene creates the tile and candy palettes that GameEditor copies from.
 * It also assigns GameEditor's public container fields by reflection and adds nine row labels.
 * After a few frames, the tests inspect the containers' children by name, tag and sprite id. The
 * static GameEditor.withCreator flag is switched on in each test and reset in finally, so it
 * cannot leak into other tests.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class EditorTests
    {
        /// <summary>
        /// A small level with two block entries, two candy entries and four colours. It has one
        /// unbreakable stick joining cells (1,0) and (1,1).
        /// </summary>
        const string Level = @"<Level>
  <BlockTag>1,1,2</BlockTag>
  <BlockTag>2,1,1</BlockTag>
  <CandyTag>1,2,3</CandyTag>
  <CandyTag>3,2,1</CandyTag>
  <NoOfColors>4</NoOfColors>
  <Objectives>True,False,False</Objectives>
  <TargetScore>500</TargetScore>
  <Star>100,200,300</Star>
  <Mode>Moves</Mode>
  <NoOfMoves>20</NoOfMoves>
  <Stick><Block1Row>1</Block1Row><Block1Col>0</Block1Col><Block2Row>1</Block2Row><Block2Col>1</Block2Col><IsBreakable>False</IsBreakable></Stick>
</Level>";

        /// <summary>The editor scene's objects that GameEditor reads: palettes of tile and candy templates, containers, row labels.</summary>
        static GameEditor BuildEditorScene()
        {
            // Each palette is a root object with the name given here, holding an Objects child
            // with the templates Z_00, Z_01 and so on, one per code.
            foreach (var (palette, codes) in new[] { ("scrollForBlocks", new[] { 0, 1, 2 }), ("scrollForCandy", new[] { 0, 1, 2, 3 }) })
            {
                var objects = new GameObject("Objects");
                objects.transform.SetParent(new GameObject(palette).transform);
                foreach (int code in codes)
                {
                    var template = new GameObject("Z_0" + code);
                    template.transform.SetParent(objects.transform);
                    var sprite = new GameObject("Sprite");
                    sprite.transform.SetParent(template.transform);
                    // A template's sprite id is 100 plus its code, so a laid-out tile's sprite id
                    // shows which template it was copied from.
                    sprite.AddComponent<tk2dSprite>().spriteId = 100 + code;
                }
            }
            var editor = new GameObject("GameEditor").AddComponent<GameEditor>();
            foreach (var name in new[] { "BlockContainer", "CandyContainer", "ExtraContainer", "InnerGridContainer", "InnerGridID", "blockScroll", "candyScroll", "idsTxt" })
                typeof(GameEditor).GetField(name).SetValue(editor, new GameObject(name));
            // Nine row labels, R0 to R8, each carrying a TextMesh under idsTxt.
            for (int i = 0; i < 9; i++)
            {
                var label = new GameObject("R" + i);
                label.AddComponent<TextMesh>();
                label.transform.SetParent(editor.idsTxt.transform);
            }
            return editor;
        }

        [Fact]
        public void EditorLaysOutTheLevelFileAndItsSticks()
        {
            using var run = new Run(boot: false);
            GameEditor.withCreator = true;
            try
            {
                // The file is named Level-7 to match the CurrentLevel set next.
                File.WriteAllText(Path.Combine(Application.persistentDataPath, "Level-7.xml"), Level);
                UserProfile.CurrentLevel = 7;
                UserProfile.LevelName = "";
                var editor = BuildEditorScene();
                run.Do("frames 3");

                var blocks = editor.BlockContainer.transform.Cast<Transform>().ToList();
                var candies = editor.CandyContainer.transform.Cast<Transform>().ToList();
                // The file yields six tiles and six candies, not the 81 of the default board in
                // the next test.
                Assert.Equal(6, blocks.Count);
                Assert.Equal(6, candies.Count);
                Assert.Equal("2", editor.BlockContainer.transform.Find("Block_0_2").tag);
                Assert.Equal("2", editor.BlockContainer.transform.Find("Block_1_0").tag);
                // 102 is 100 plus code 2, so Block_1_0 was copied from template Z_02.
                Assert.Equal(102, editor.BlockContainer.transform.Find("Block_1_0").GetComponent<tk2dSprite>().spriteId);
                Assert.Equal("3", editor.CandyContainer.transform.Find("Candy_0_2").tag);
                Assert.Equal("1", editor.CandyContainer.transform.Find("Candy_1_2").tag);

                // Switching to the stick view builds one stick cell per board cell. The stick
                // between (1,0) and (1,1) shows its vertical part on cell 1_0 only, in the stick
                // grid and on the block itself.
                editor.stickScreen = true;
                run.Do("frames 1");
                var stickCells = editor.InnerGridContainer.transform;
                Assert.Equal(6, stickCells.childCount);
                Assert.True(stickCells.Find("StickBlock_1_0/stickV").gameObject.activeSelf);
                Assert.False(stickCells.Find("StickBlock_0_0/stickV").gameObject.activeSelf);
                Assert.True(editor.BlockContainer.transform.Find("Block_1_0/stickV").gameObject.activeSelf);
            }
            finally { GameEditor.withCreator = false; }
        }

        [Fact]
        public void EditorWithNoLevelFileSavedOpensTheDefaultLevelsEmptyBoard()
        {
            using var run = new Run(boot: false);
            GameEditor.withCreator = true;
            try
            {
                UserProfile.CurrentLevel = 7;
                UserProfile.LevelName = "";
                var editor = BuildEditorScene();
                run.Do("frames 3");
                // No Level-7 file exists, so the default board is 9 by 9. Every block tag is 0,
                // and there are 81 candies.
                Assert.Equal(("9", "9"), (editor.NoOfRows, editor.NoOfColumns));
                Assert.All(editor.BlockContainer.transform.Cast<Transform>(), b => Assert.Equal("0", b.tag));
                Assert.Equal(81, editor.CandyContainer.transform.childCount);
            }
            finally { GameEditor.withCreator = false; }
        }
    }
}
