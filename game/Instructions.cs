/*
 * Holds the table editor's help text as one static string with no behaviour of its own. Blank
 * lines split it into paragraphs, each opened by a capitalised heading (EXPLORING, PLACING
 * OBJECTS, OBJECT PROPERTIES, TESTING, TABLE LOOK, TABLE FILES). The keys it names are described
 * only in the text; nothing here binds them to input.
 */
using UnityEngine;

[System.Serializable]
public class Instructions : MonoBehaviour {

	/// <summary>
	/// Being static, the text is shared and readable without an instance, as
	/// Instructions.guideText. Unity does not serialize static fields, so it never appears in the
	/// Inspector, and its value comes only from this initializer. Editing the wording changes only
	/// what players read. Keep "\n\n" between sections so each heading starts its own paragraph,
	/// and escape quotes around key letters as \" inside the literal.
	/// </summary>
	[System.NonSerialized]
	public static string guideText =  
	"The Table Editor is the same tool used internally at quabeTix to create all " +
	"the original tables. Using this editor you can easily create your own tables " +
	"or customize any existing table, and share your creations with your friends " +
	"or even send it to quabeTix to include it as one of the Online tables. You start " +
	"by pressing the Reset button, then you place all the objects you want into the " +
	"table, and then you save it and share it.\n\n" +
	
	"EXPLORING: To get a better view, you can zoom in and out with the letters \"A\" " +
	"and \"Z\" on your keyboard. Or you can orbit over the table with the letters \"S\" " +
	"and \"X\". Or you can orbit around the table with the letters \"D\" and \"C\". " +
	"And you can pan the camera with the directional keys. Additionally, you can change " +
	"the camera perspective with the letter \"W\" on your keyboard.\n\n" +
	
	"PLACING OBJECTS: Located at the center of the tools bar, you will find all possible " +
	"objects, each one represented with a button. Just click and drag any object button " +
	"into the table, you will see the actual object moving around with your mouse. " +
	"Just release to place it, click to select, shift-click to deselect, click and drag to " +
	"move around, and drag down the toolbar to delete or press the Delete key on your keyboard. " +
	"You can even select multiple objects with shift-click over each new object and then move " +
	"all selected objects at the same time. And you can snap an object to its nearest object grid " +
	"by pressing the Control key while moving it.\n\n" +
	
	"OBJECT PROPERTIES: When you have one object selected, you can change its rotation, its style " +
	"and on some objects an extra property like the curve on the pipes or the padding on the walls. " +
	"These three modifying buttons appear on the right side of the tools bar when an object is selected. " +
	"You can use the Shift key to change the direction of rotation.\n\n" +
	
	"TESTING: While you are placing objects it is important to be able to test how they will behave when " +
	"playing. Just use the Play button and a test ball will be placed on the table for you to play, and " +
	"use the Stop button to get back to edition mode.\n\n" +
	
	"TABLE LOOK: Two extra buttons located at the right side can be used to either change the table or " +
	"the artwork placed on the floor of the table. There are five differtent tables and ten original artworks, " +
	"but the game looks for online artworks automatically so you can have a great variety of looks.\n\n" +
	
	"TABLE FILES: Tables are saved as small separated files on your hard drive. Three buttons located on the " +
	"left side of the tools bar handle these files, one to save your current creation, one to open any " +
	"available table, and one to send your table to quabeTix to include it as one of the Online tables.";
}
