/*
 * Checks the node and organisation pickers that NodeList.aspx and StructTree.aspx render for the
 * signed-in admin. Tree reads the TreeView's anchors into "id@position: tag" strings. AssertItem
 * finds exactly one of them by id and position and checks parts of its checkbox tag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EvreTix.Tests
{
    public class PickerTests : PageTests
    {
        public PickerTests(Site site) : base(site)
        {
        }

        /// <summary>
        /// The tree's items: "id@position in the tree: its checkbox tag", the position as the TreeView numbers it (0_1_0: root, 2nd child, 1st child).
        /// </summary>
        private string[] Tree(string url)
        {
            string page = admin.GetStringAsync(url).Result;
            Assert.Contains(">EvreTix</a>", page);
            // Group 1 is the TreeView position, group 2 the whole checkbox input and group 3 the
            // item id. Only anchors that wrap a checkbox named Item are picked up.
            return Regex.Matches(page, "<a id=\"tvNav_([0-9_]+)_txt\"[^>]*>(<input name=\"Item\" id=\"Item_(\\d+)\"[^>]*>)").Cast<Match>()
                .Select(m => m.Groups[3].Value + "@" + m.Groups[1].Value + ": " + m.Groups[2].Value).ToArray();
        }

        private static void AssertItem(string[] tree, string idAndPosition, params string[] parts)
        {
            // Single fails the test when no item, or more than one, has that id and position.
            string item = tree.Single(i => i.StartsWith(idAndPosition + ": "));
            foreach (string part in parts)
            {
                Assert.Contains(part, item);
            }
        }

        [Fact]
        public void NodeListTreeNestsBelowType1AndEnablesNodesWhoseLastModelIsType1()
        {
            string[] tree = Tree("/Manage/Common/NodeList.aspx?nid=2&type=check");
            // Nodes 1, 4 and 6 sit directly under the root, 2 and 3 under node 1, and 5 under node
            // 4, in this order.
            Assert.Equal(new[] { "1@0_0", "2@0_0_0", "3@0_0_1", "4@0_1", "5@0_1_0", "6@0_2" }, tree.Select(i => i.Substring(0, i.IndexOf(':'))));
            AssertItem(tree, "1@0_0", "relName=\"新闻中心\"", "onclick=\"SetNodeSelect('Item_1','1','新闻中心')\"  value");
            // The third argument is the path from the top, with ">>" HTML-encoded.
            AssertItem(tree, "2@0_0_0", "onclick=\"SetNodeSelect('Item_2','2','新闻中心&gt;&gt;公司新闻')\"  value");
            AssertItem(tree, "3@0_0_1", "disabled=\"disabled\"");
            AssertItem(tree, "4@0_1", "disabled=\"disabled\"");
            AssertItem(tree, "6@0_2", "')\"  value");
        }

        [Fact]
        public void NodeListLinksKeepOneChoiceAndWithoutNidOrTypeThereIsNoTree()
        {
            // type=link renders SetNode, while type=check renders SetNodeSelect.
            AssertItem(Tree("/Manage/Common/NodeList.aspx?nid=2&type=link"), "2@0_0_0", "onclick=\"SetNode('Item_2','2','新闻中心&gt;&gt;公司新闻')\"");
            string page = admin.GetStringAsync("/Manage/Common/NodeList.aspx?type=check").Result;
            // Without nid, the page renders no checkboxes and no confirm button.
            Assert.DoesNotContain("Item", page);
            Assert.DoesNotContain("sureBtn", page);
        }

        [Fact]
        public void NodeListOfAModelListsTheNodesThatHoldItWithTheConfirmButton()
        {
            string page = admin.GetStringAsync("/Manage/Common/NodeList.aspx?ModelID=1").Result;
            // The values come in this order, and they include node 7, which the nid=2 tree does
            // not show.
            Assert.Equal(new[] { "1", "2", "3", "6", "7" }, Regex.Matches(page, "name=\"Item\" value=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("id=\"sureBtn\"", page);
        }

        [Fact]
        public void StructTreeShowsEveryUnitUnderItsParentWithItsPath()
        {
            string[] check = Tree("/Manage/AddOn/StructTree.aspx?nid=4&type=check");
            // Depth-first order: unit 4, under unit 2, comes before unit 3, and unit 5 is a second
            // top-level unit.
            Assert.Equal(new[] { "1@0_0", "2@0_0_0", "4@0_0_0_0", "3@0_0_1", "5@0_1" }, check.Select(i => i.Substring(0, i.IndexOf(':'))));
            AssertItem(check, "4@0_0_0_0", "relName=\"开发组\"", "SetNodeSelect('Item_4','4','总公司&gt;&gt;技术部&gt;&gt;开发组')");
            AssertItem(Tree("/Manage/AddOn/StructTree.aspx?nid=4&type=link"), "3@0_0_1", "SetNode('Item_3','3','总公司&gt;&gt;市场部')");
        }
    }
}
