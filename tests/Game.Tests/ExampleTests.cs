/*
 * Loads the examples scene and checks that the hero starts with exactly a Sword and a Shield and
 * has no EquipItems component. After a random item is equipped, it checks that the line renderer
 * holds segments.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ExampleTests : GameTest
{
	[Fact]
	public void ExampleScriptsEquipItemsAndDrawLines()
	{
		Load("Examples");
		InvEquipment hero = GameObject.Find("Hero").GetComponent<InvEquipment>();
		Assert.Equal(new[] { "Sword", "Shield" }, hero.equippedItems.Where(i => i != null).Select(i => i.baseItem.name).ToArray());
		Assert.Null(GameObject.Find("Hero").GetComponent<EquipItems>());

		Player.Press("Equip Random Item");
		Assert.True(hero.equippedItems.Count(i => i != null) >= 2);

		DigitalRuby.FastLineRenderer.FastLineRenderer lines = Object.FindObjectOfType<DigitalRuby.FastLineRenderer.FastLineRenderer>();
		Assert.NotEmpty(lines.Segments);
	}
}
