/*
 * Draws one immediate-mode editor window for bug and spider settings, with three scrollable panels
 * of per-item toggles and probability fields plus a few move counters. The window is built from
 * Unity's GUI and GUI.Toggle/GUI.TextField calls, so each pass reads the current field values and
 * writes back whatever the user changed. All state lives in fields of the partial GameEditor
 * class: bool and string arrays indexed by item, one count string per colour for some item kinds,
 * and three separate scroll positions. The panels are each opened only while their master toggle
 * is on, and every BeginScrollView is closed by EndScrollView inside the same if-block. A Menu
 * button at the bottom resets the editor's screen flags and container positions back to the block
 * screen.
 */
using UnityEngine;


public partial class GameEditor : MonoBehaviour {

    /// <summary>
    /// Window body whose signature matches GUI.WindowFunction, so the whole layout is rebuilt on
    /// every GUI event the window receives; nothing is cached between passes except the class
    /// fields it reads and assigns. The method needs posBugSurprise and posBugSurpriseProb to hold
    /// at least 90 entries, negBugSurprise and negBugSurpriseProb at least 30, and spiderSurprise
    /// and spiderSurpriseProb at least 6, and none of them can be null. If any is shorter, the
    /// first out-of-range index throws while drawing and the rest of the window is not drawn in
    /// that pass.
    /// </summary>
    void BugWindow(int windowID) {
		// GUI.Toggle returns the new state, so assigning it straight back to PosBugProb is what
		// makes a click stick; the if below reads the value just returned, so the panel opens in
		// the same pass as the click instead of one frame later.
		PosBugProb = GUI.Toggle(new Rect(0,2,170,20), PosBugProb, "Positive Bug Probablity");
		if(PosBugProb){
			 // The visible area is 240 by 130 pixels at (0,22), while the content rectangle is 400
			 // by 2300, so the panel scrolls both ways. Everything drawn until EndScrollView uses
			 // coordinates relative to that content rectangle, not to the window. The offset is
			 // stored in scrollPosition so it survives between passes; it is kept apart from
			 // scrollPosition1 and scrollPosition2 so the three panels scroll on their own.
			 scrollPosition = GUI.BeginScrollView(new Rect(0,22,240,130), scrollPosition, new Rect(0, 0, 400, 2300));
			// Icons sit in a column at x 110, 20 by 20 pixels each, stepping down 25 pixels, the
			// same step used by the toggle rows below. Resources.Load is called for each icon on
			// every pass that draws this panel, and the result is cast to Texture2D before
			// drawing.
			GUI.DrawTexture(new Rect(110, 25, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 50, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 75, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 100, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 125, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 150, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 175, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7", typeof(Texture2D)));
			// After the seven Candy icons at 25 to 175, the butterfly image takes y 200, and the
			// column then skips to 250 for the next group.
			GUI.DrawTexture(new Rect(110, 200, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/butterfly", typeof(Texture2D)));
			// Seven Stripe_Side icons, one per candy number 1 to 7, at y 250 to 400 in 25-pixel
			// steps.
			GUI.DrawTexture(new Rect(110, 250, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1_Stripe_Side", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 275, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2_Stripe_Side", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 300, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3_Stripe_Side", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 325, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4_Stripe_Side", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 350, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5_Stripe_Side", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 375, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6_Stripe_Side", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 400, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7_Stripe_Side", typeof(Texture2D)));
			// These Stripe_Up icons use exactly the same rectangles as the Stripe_Side ones just
			// above; GUI draws in call order, so at y 250 to 400 the Up image is painted over the
			// Side image and is the one that shows.
			GUI.DrawTexture(new Rect(110, 250, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1_Stripe_Up", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 275, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2_Stripe_Up", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 300, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3_Stripe_Up", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 325, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4_Stripe_Up", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 350, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5_Stripe_Up", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 375, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6_Stripe_Up", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 400, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7_Stripe_Up", typeof(Texture2D)));
			// Wrapper icons for candies 1 to 7, placed at y 450 to 600 after a 50-pixel jump from
			// the last row at 400.
			GUI.DrawTexture(new Rect(110, 450, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1_Wrapper", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 475, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2_Wrapper", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 500, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3_Wrapper", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 525, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4_Wrapper", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 550, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5_Wrapper", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 575, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6_Wrapper", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 600, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7_Wrapper", typeof(Texture2D)));
			// MoveAdd icons for candies 1 to 7 at y 650 to 800, again starting 50 pixels below the
			// previous group's last icon.
			GUI.DrawTexture(new Rect(110, 650, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1_MoveAdd", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 675, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2_MoveAdd", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 700, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3_MoveAdd", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 725, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4_MoveAdd", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 750, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5_MoveAdd", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 775, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6_MoveAdd", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 800, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7_MoveAdd", typeof(Texture2D)));
			// Blast icons for candies 1 to 7 at y 850 to 1000.
			GUI.DrawTexture(new Rect(110, 850, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1_Blast", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 875, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2_Blast", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 900, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3_Blast", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 925, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4_Blast", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 950, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5_Blast", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 975, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6_Blast", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1000, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7_Blast", typeof(Texture2D)));
			// Selected icons for candies 1 to 7 at y 1050 to 1200.
			GUI.DrawTexture(new Rect(110, 1050, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1_Selected", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1075, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2_Selected", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1100, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3_Selected", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1125, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4_Selected", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1150, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5_Selected", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1175, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6_Selected", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1200, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7_Selected", typeof(Texture2D)));
			// key icons for candies 1 to 7 at y 1250 to 1400.
			GUI.DrawTexture(new Rect(110, 1250, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1_key", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1275, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2_key", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1300, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3_key", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1325, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4_key", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1350, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5_key", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1375, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6_key", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1400, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7_key", typeof(Texture2D)));
			// TimeAdd icons for candies 1 to 7 at y 1450 to 1600.
			GUI.DrawTexture(new Rect(110, 1450, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1_TimeAdd", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1475, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2_TimeAdd", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1500, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3_TimeAdd", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1525, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4_TimeAdd", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1550, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5_TimeAdd", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1575, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6_TimeAdd", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1600, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7_TimeAdd", typeof(Texture2D)));
			// The dragon-balloon icon follows the last TimeAdd icon after only 25 pixels, at y
			// 1625, rather than after a 50-pixel jump.
			GUI.DrawTexture(new Rect(110, 1625, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/dragon-balloon", typeof(Texture2D)));
			// cross icons for candies 1 to 7 at y 1675 to 1825.
			GUI.DrawTexture(new Rect(110, 1675, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1_cross", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1700, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2_cross", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1725, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3_cross", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1750, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4_cross", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1775, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5_cross", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1800, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6_cross", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1825, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7_cross", typeof(Texture2D)));
			// A second set of Stripe_Side icons, the same resources as earlier, here at y 1875 to
			// 2025 where nothing else is drawn over them.
			GUI.DrawTexture(new Rect(110, 1875, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1_Stripe_Side", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1900, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2_Stripe_Side", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1925, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3_Stripe_Side", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1950, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4_Stripe_Side", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 1975, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5_Stripe_Side", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 2000, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6_Stripe_Side", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 2025, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7_Stripe_Side", typeof(Texture2D)));
			// A second set of Stripe_Up icons at y 2075 to 2225; the last one ends at 2245, which
			// still fits inside the 2300-pixel content height set for this scroll view.
			GUI.DrawTexture(new Rect(110, 2075, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1_Stripe_Up", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 2100, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2_Stripe_Up", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 2125, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3_Stripe_Up", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 2150, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4_Stripe_Up", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 2175, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5_Stripe_Up", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 2200, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6_Stripe_Up", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 2225, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7_Stripe_Up", typeof(Texture2D)));
            // Each row follows one pattern: a 120-wide toggle at x 0 and y equal to 25 times the
            // array index, so index 0 is at 0 and index 89 at 2225. Items run in groups, each a
            // Normal entry followed by Blue, Orange, Purple, Yellow, Green, Red and Pink, with a
            // ninth Rainbow entry only in the balloon group.
            posBugSurprise[0] = GUI.Toggle(new Rect(0,0,120,20), posBugSurprise[0], "Normal Balloon");
			// The probability field is drawn only while its toggle is on. Turning the toggle off
			// hides the field but does not clear posBugSurpriseProb[0], so the old text is still
			// there when the toggle is turned on again.
			if (posBugSurprise[0]) {
				GUI.Label(new Rect( 130, 0, 30, 20), "Prob");
				// The third argument caps the text at 3 characters. The value is stored as the raw
				// string typed; nothing in this method parses or range-checks it, so an empty
				// string or non-digit text is kept as is.
				posBugSurpriseProb[0] = GUI.TextField(new Rect( 165, 0, 25, 20), posBugSurpriseProb[0], 3);
			}
            // Index 1 at y 25; the label at x 130 and the field at x 165 keep the same offsets as
            // row 0, only the y changes.
            posBugSurprise[1] = GUI.Toggle(new Rect(0,25,120,20), posBugSurprise[1], "Blue Balloon");
			if (posBugSurprise[1]) {
				GUI.Label(new Rect( 130, 25, 30, 20), "Prob");
				posBugSurpriseProb[1] = GUI.TextField(new Rect( 165, 25, 25, 20), posBugSurpriseProb[1], 3);
			}
            // Index 2 at y 50.
            posBugSurprise[2] = GUI.Toggle(new Rect(0,50,120,20), posBugSurprise[2], "Orange Balloon");
			if (posBugSurprise[2]) {
				GUI.Label(new Rect( 130, 50, 30, 20), "Prob");
				posBugSurpriseProb[2] = GUI.TextField(new Rect( 165, 50, 25, 20), posBugSurpriseProb[2], 3);
			}
            // Index 3 at y 75.
            posBugSurprise[3] = GUI.Toggle(new Rect(0,75,120,20), posBugSurprise[3], "Purple Balloon");
			if (posBugSurprise[3]) {
				GUI.Label(new Rect( 130, 75, 30, 20), "Prob");
				posBugSurpriseProb[3] = GUI.TextField(new Rect( 165, 75, 25, 20), posBugSurpriseProb[3], 3);
			}
            // Index 4 at y 100.
            posBugSurprise[4] = GUI.Toggle(new Rect(0,100,120,20), posBugSurprise[4], "Yellow Balloon");
			if (posBugSurprise[4]) {
				GUI.Label(new Rect( 130, 100, 30, 20), "Prob");
				posBugSurpriseProb[4] = GUI.TextField(new Rect( 165, 100, 25, 20), posBugSurpriseProb[4], 3);
			}
            // Index 5 at y 125.
            posBugSurprise[5] = GUI.Toggle(new Rect(0,125,120,20), posBugSurprise[5], "Green Balloon");
			if (posBugSurprise[5]) {
				GUI.Label(new Rect( 130, 125, 30, 20), "Prob");
				posBugSurpriseProb[5] = GUI.TextField(new Rect( 165, 125, 25, 20), posBugSurpriseProb[5], 3);
			}
            // Index 6 at y 150.
            posBugSurprise[6] = GUI.Toggle(new Rect(0,150,120,20), posBugSurprise[6], "Red Balloon");
			if (posBugSurprise[6]) {
				GUI.Label(new Rect( 130, 150, 30, 20), "Prob");
				posBugSurpriseProb[6] = GUI.TextField(new Rect( 165, 150, 25, 20), posBugSurpriseProb[6], 3);
			}
            // Index 7 at y 175.
            posBugSurprise[7] = GUI.Toggle(new Rect(0,175,120,20), posBugSurprise[7], "Pink Balloon");
			if (posBugSurprise[7]) {
				GUI.Label(new Rect( 130, 175, 30, 20), "Prob");
				posBugSurpriseProb[7] = GUI.TextField(new Rect( 165, 175, 25, 20), posBugSurpriseProb[7], 3);
			}
            // Rainbow is the ninth balloon entry, index 8 at y 200, so the next group starts at
            // index 9 rather than 8.
            posBugSurprise[8] = GUI.Toggle(new Rect(0,200,120,20), posBugSurprise[8], "Rainbow Balloon");
			if (posBugSurprise[8]) {
				GUI.Label(new Rect( 130, 200, 30, 20), "Prob");
				posBugSurpriseProb[8] = GUI.TextField(new Rect( 165, 200, 25, 20), posBugSurpriseProb[8], 3);
			}
            // The StripeR group covers indices 9 to 16 at y 225 to 400.
            posBugSurprise[9] = GUI.Toggle(new Rect(0,225,120,20), posBugSurprise[9], "Normal StripeR");
			if (posBugSurprise[9]) {
				GUI.Label(new Rect( 130, 225, 30, 20), "Prob");
				posBugSurpriseProb[9] = GUI.TextField(new Rect( 165, 225, 25, 20), posBugSurpriseProb[9], 3);
			}
            // Index 10 at y 250.
            posBugSurprise[10] = GUI.Toggle(new Rect(0,250,120,20), posBugSurprise[10], "Blue StripeR");
			if (posBugSurprise[10]) {
				GUI.Label(new Rect( 130, 250, 30, 20), "Prob");
				posBugSurpriseProb[10] = GUI.TextField(new Rect( 165, 250, 25, 20), posBugSurpriseProb[10], 3);
			}
            // Index 11 at y 275.
            posBugSurprise[11] = GUI.Toggle(new Rect(0,275,120,20), posBugSurprise[11], "Orange StripeR");
			if (posBugSurprise[11]) {
				GUI.Label(new Rect( 130, 275, 30, 20), "Prob");
				posBugSurpriseProb[11] = GUI.TextField(new Rect( 165, 275, 25, 20), posBugSurpriseProb[11], 3);
			}
            // Index 12 at y 300.
            posBugSurprise[12] = GUI.Toggle(new Rect(0,300,120,20), posBugSurprise[12], "Purple StripeR");
			if (posBugSurprise[12]) {
				GUI.Label(new Rect( 130, 300, 30, 20), "Prob");
				posBugSurpriseProb[12] = GUI.TextField(new Rect( 165, 300, 25, 20), posBugSurpriseProb[12], 3);
			}
            // Index 13 at y 325.
            posBugSurprise[13] = GUI.Toggle(new Rect(0,325,120,20), posBugSurprise[13], "Yellow StripeR");
			if (posBugSurprise[13]) {
				GUI.Label(new Rect( 130, 325, 30, 20), "Prob");
				posBugSurpriseProb[13] = GUI.TextField(new Rect( 165, 325, 25, 20), posBugSurpriseProb[13], 3);
			}
            // Index 14 at y 350.
            posBugSurprise[14] = GUI.Toggle(new Rect(0,350,120,20), posBugSurprise[14], "Green StripeR");
			if (posBugSurprise[14]) {
				GUI.Label(new Rect( 130, 350, 30, 20), "Prob");
				posBugSurpriseProb[14] = GUI.TextField(new Rect( 165, 350, 25, 20), posBugSurpriseProb[14], 3);
			}
            // Index 15 at y 375.
            posBugSurprise[15] = GUI.Toggle(new Rect(0,375,120,20), posBugSurprise[15], "Red StripeR");
			if (posBugSurprise[15]) {
				GUI.Label(new Rect( 130, 375, 30, 20), "Prob");
				posBugSurpriseProb[15] = GUI.TextField(new Rect( 165, 375, 25, 20), posBugSurpriseProb[15], 3);
			}
            // Index 16 at y 400, the last StripeR row.
            posBugSurprise[16] = GUI.Toggle(new Rect(0,400,120,20), posBugSurprise[16], "Pink StripeR");
			if (posBugSurprise[16]) {
				GUI.Label(new Rect( 130, 400, 30, 20), "Prob");
				posBugSurpriseProb[16] = GUI.TextField(new Rect( 165, 400, 25, 20), posBugSurpriseProb[16], 3);
			}
            // The Bomb group covers indices 17 to 24 at y 425 to 600.
            posBugSurprise[17] = GUI.Toggle(new Rect(0,425,120,20), posBugSurprise[17], "Normal Bomb");
			if (posBugSurprise[17]) {
				GUI.Label(new Rect( 130, 425, 30, 20), "Prob");
				posBugSurpriseProb[17] = GUI.TextField(new Rect( 165, 425, 25, 20), posBugSurpriseProb[17], 3);
			}
            // Index 18 at y 450.
            posBugSurprise[18] = GUI.Toggle(new Rect(0,450,120,20), posBugSurprise[18], "Blue Bomb");
			if (posBugSurprise[18]) {
				GUI.Label(new Rect( 130, 450, 30, 20), "Prob");
				posBugSurpriseProb[18] = GUI.TextField(new Rect( 165, 450, 25, 20), posBugSurpriseProb[18], 3);
			}
            // Index 19 at y 475.
            posBugSurprise[19] = GUI.Toggle(new Rect(0,475,120,20), posBugSurprise[19], "Orange Bomb");
			if (posBugSurprise[19]) {
				GUI.Label(new Rect( 130, 475, 30, 20), "Prob");
				posBugSurpriseProb[19] = GUI.TextField(new Rect( 165, 475, 25, 20), posBugSurpriseProb[19], 3);
			}
            // Index 20 at y 500.
            posBugSurprise[20] = GUI.Toggle(new Rect(0,500,120,20), posBugSurprise[20], "Purple Bomb");
			if (posBugSurprise[20]) {
				GUI.Label(new Rect( 130, 500, 30, 20), "Prob");
				posBugSurpriseProb[20] = GUI.TextField(new Rect( 165, 500, 25, 20), posBugSurpriseProb[20], 3);
			}
            // Index 21 at y 525.
            posBugSurprise[21] = GUI.Toggle(new Rect(0,525,120,20), posBugSurprise[21], "Yellow Bomb");
			if (posBugSurprise[21]) {
				GUI.Label(new Rect( 130, 525, 30, 20), "Prob");
				posBugSurpriseProb[21] = GUI.TextField(new Rect( 165, 525, 25, 20), posBugSurpriseProb[21], 3);
			}
            // Index 22 at y 550.
            posBugSurprise[22] = GUI.Toggle(new Rect(0,550,120,20), posBugSurprise[22], "Green Bomb");
			if (posBugSurprise[22]) {
				GUI.Label(new Rect( 130, 550, 30, 20), "Prob");
				posBugSurpriseProb[22] = GUI.TextField(new Rect( 165, 550, 25, 20), posBugSurpriseProb[22], 3);
			}
            // Index 23 at y 575.
            posBugSurprise[23] = GUI.Toggle(new Rect(0,575,120,20), posBugSurprise[23], "Red Bomb");
			if (posBugSurprise[23]) {
				GUI.Label(new Rect( 130, 575, 30, 20), "Prob");
				posBugSurpriseProb[23] = GUI.TextField(new Rect( 165, 575, 25, 20), posBugSurpriseProb[23], 3);
			}
            // Index 24 at y 600, the last Bomb row.
            posBugSurprise[24] = GUI.Toggle(new Rect(0,600,120,20), posBugSurprise[24], "Pink Bomb");
			if (posBugSurprise[24]) {
				GUI.Label(new Rect( 130, 600, 30, 20), "Prob");
				posBugSurpriseProb[24] = GUI.TextField(new Rect( 165, 600, 25, 20), posBugSurpriseProb[24], 3);
			}
            // The Move group covers indices 25 to 32 at y 625 to 800, and it is the first group
            // whose rows also carry a Count field. Each colour's count lives in its own named
            // string field rather than in an array, so adding a colour here means adding a field
            // as well.
            posBugSurprise[25] = GUI.Toggle(new Rect(0,625,120,20), posBugSurprise[25], "Normal Move");
			if (posBugSurprise[25]) {
				GUI.Label(new Rect( 130, 625, 30, 20), "Prob");
				posBugSurpriseProb[25] = GUI.TextField(new Rect( 165, 625, 25, 20), posBugSurpriseProb[25], 3);
				// The Count label and field sit at x 205 and 250 on the same row, to the right of
				// the probability field that ends at x 190.
				GUI.Label(new Rect( 205, 625, 40, 20), "Count");
				// Like the probability, the count is capped at 3 characters, kept as a raw string
				// and left untouched while the toggle is off.
				normalMoveCount = GUI.TextField(new Rect( 250, 625, 25, 20), normalMoveCount, 3);
			}
            // Index 26 at y 650, paired with blueMoveCount.
            posBugSurprise[26] = GUI.Toggle(new Rect(0,650,120,20), posBugSurprise[26], "Blue Move");
			if (posBugSurprise[26]) {
				GUI.Label(new Rect( 130, 650, 30, 20), "Prob");
				posBugSurpriseProb[26] = GUI.TextField(new Rect( 165, 650, 25, 20), posBugSurpriseProb[26], 3);
				GUI.Label(new Rect( 205, 650, 40, 20), "Count");
				// Blue's count is written to blueMoveCount only; the probability still goes to the
				// shared array.
				blueMoveCount = GUI.TextField(new Rect( 250, 650, 25, 20), blueMoveCount, 3);
			}
            // Index 27 at y 675, paired with orangeMoveCount.
            posBugSurprise[27] = GUI.Toggle(new Rect(0,675,120,20), posBugSurprise[27], "Orange Move");
			if (posBugSurprise[27]) {
				GUI.Label(new Rect( 130, 675, 30, 20), "Prob");
				posBugSurpriseProb[27] = GUI.TextField(new Rect( 165, 675, 25, 20), posBugSurpriseProb[27], 3);
				GUI.Label(new Rect( 205, 675, 40, 20), "Count");
				orangeMoveCount = GUI.TextField(new Rect( 250, 675, 25, 20), orangeMoveCount, 3);
			}
            // Index 28 at y 700, paired with purpleMoveCount.
            posBugSurprise[28] = GUI.Toggle(new Rect(0,700,120,20), posBugSurprise[28], "Purple Move");
			if (posBugSurprise[28]) {
				GUI.Label(new Rect( 130, 700, 30, 20), "Prob");
				posBugSurpriseProb[28] = GUI.TextField(new Rect( 165, 700, 25, 20), posBugSurpriseProb[28], 3);
				GUI.Label(new Rect( 205, 700, 40, 20), "Count");
				purpleMoveCount = GUI.TextField(new Rect( 250, 700, 25, 20), purpleMoveCount, 3);
			}
            // Index 29 at y 725, paired with yellowMoveCount.
            posBugSurprise[29] = GUI.Toggle(new Rect(0,725,120,20), posBugSurprise[29], "Yellow Move");
			if (posBugSurprise[29]) {
				GUI.Label(new Rect( 130, 725, 30, 20), "Prob");
				posBugSurpriseProb[29] = GUI.TextField(new Rect( 165, 725, 25, 20), posBugSurpriseProb[29], 3);
				GUI.Label(new Rect( 205, 725, 40, 20), "Count");
				yellowMoveCount = GUI.TextField(new Rect( 250, 725, 25, 20), yellowMoveCount, 3);
			}
            // Index 30 at y 750, paired with greenMoveCount.
            posBugSurprise[30] = GUI.Toggle(new Rect(0,750,120,20), posBugSurprise[30], "Green Move");
			if (posBugSurprise[30]) {
				GUI.Label(new Rect( 130, 750, 30, 20), "Prob");
				posBugSurpriseProb[30] = GUI.TextField(new Rect( 165, 750, 25, 20), posBugSurpriseProb[30], 3);
				GUI.Label(new Rect( 205, 750, 40, 20), "Count");
				greenMoveCount = GUI.TextField(new Rect( 250, 750, 25, 20), greenMoveCount, 3);
			}
            // Index 31 at y 775, paired with redMoveCount.
            posBugSurprise[31] = GUI.Toggle(new Rect(0,775,120,20), posBugSurprise[31], "Red Move");
			if (posBugSurprise[31]) {
				GUI.Label(new Rect( 130, 775, 30, 20), "Prob");
				posBugSurpriseProb[31] = GUI.TextField(new Rect( 165, 775, 25, 20), posBugSurpriseProb[31], 3);
				GUI.Label(new Rect( 205, 775, 40, 20), "Count");
				redMoveCount = GUI.TextField(new Rect( 250, 775, 25, 20), redMoveCount, 3);
			}
            // Index 32 at y 800, paired with pinkMoveCount, the last Move row.
            posBugSurprise[32] = GUI.Toggle(new Rect(0,800,120,20), posBugSurprise[32], "Pink Move");
			if (posBugSurprise[32]) {
				GUI.Label(new Rect( 130, 800, 30, 20), "Prob");
				posBugSurpriseProb[32] = GUI.TextField(new Rect( 165, 800, 25, 20), posBugSurpriseProb[32], 3);
				GUI.Label(new Rect( 205, 800, 40, 20), "Count");
				pinkMoveCount = GUI.TextField(new Rect( 250, 800, 25, 20), pinkMoveCount, 3);
			}
            // The HonCom group covers indices 33 to 40 at y 825 to 1000, each row with a Count
            // field stored in a per-colour Hc count string.
            posBugSurprise[33] = GUI.Toggle(new Rect(0,825,120,20), posBugSurprise[33], "Normal HonCom");
			if (posBugSurprise[33]) {
				GUI.Label(new Rect( 130, 825, 30, 20), "Prob");
				posBugSurpriseProb[33] = GUI.TextField(new Rect( 165, 825, 25, 20), posBugSurpriseProb[33], 3);
				GUI.Label(new Rect( 205, 825, 40, 20), "Count");
				// normalHcCount is the count field for index 33.
				normalHcCount = GUI.TextField(new Rect( 250, 825, 25, 20), normalHcCount, 3);
			}
            // Index 34 at y 850.
            posBugSurprise[34] = GUI.Toggle(new Rect(0,850,120,20), posBugSurprise[34], "Blue HonCom");
			if (posBugSurprise[34]) {
				GUI.Label(new Rect( 130, 850, 30, 20), "Prob");
				posBugSurpriseProb[34] = GUI.TextField(new Rect( 165, 850, 25, 20), posBugSurpriseProb[34], 3);
				GUI.Label(new Rect( 205, 850, 40, 20), "Count");
				blueHcCount = GUI.TextField(new Rect( 250, 850, 25, 20), blueHcCount, 3);
			}
            // Index 35 at y 875.
            posBugSurprise[35] = GUI.Toggle(new Rect(0,875,120,20), posBugSurprise[35], "Orange HonCom");
			if (posBugSurprise[35]) {
				GUI.Label(new Rect( 130, 875, 30, 20), "Prob");
				posBugSurpriseProb[35] = GUI.TextField(new Rect( 165, 875, 25, 20), posBugSurpriseProb[35], 3);
				GUI.Label(new Rect( 205, 875, 40, 20), "Count");
				orangeHcCount = GUI.TextField(new Rect( 250, 875, 25, 20), orangeHcCount, 3);
			}
            // Index 36 at y 900.
            posBugSurprise[36] = GUI.Toggle(new Rect(0,900,120,20), posBugSurprise[36], "Purple HonCom");
			if (posBugSurprise[36]) {
				GUI.Label(new Rect( 130, 900, 30, 20), "Prob");
				posBugSurpriseProb[36] = GUI.TextField(new Rect( 165, 900, 25, 20), posBugSurpriseProb[36], 3);
				GUI.Label(new Rect( 205, 900, 40, 20), "Count");
				purpleHcCount = GUI.TextField(new Rect( 250, 900, 25, 20), purpleHcCount, 3);
			}
            // Index 37 at y 925.
            posBugSurprise[37] = GUI.Toggle(new Rect(0,925,120,20), posBugSurprise[37], "Yellow HonCom");
			if (posBugSurprise[37]) {
				GUI.Label(new Rect( 130, 925, 30, 20), "Prob");
				posBugSurpriseProb[37] = GUI.TextField(new Rect( 165, 925, 25, 20), posBugSurpriseProb[37], 3);
				GUI.Label(new Rect( 205, 925, 40, 20), "Count");
				yellowHcCount = GUI.TextField(new Rect( 250, 925, 25, 20), yellowHcCount, 3);
			}
            // Index 38 at y 950.
            posBugSurprise[38] = GUI.Toggle(new Rect(0,950,120,20), posBugSurprise[38], "Green HonCom");
			if (posBugSurprise[38]) {
				GUI.Label(new Rect( 130, 950, 30, 20), "Prob");
				posBugSurpriseProb[38] = GUI.TextField(new Rect( 165, 950, 25, 20), posBugSurpriseProb[38], 3);
				GUI.Label(new Rect( 205, 950, 40, 20), "Count");
				greenHcCount = GUI.TextField(new Rect( 250, 950, 25, 20), greenHcCount, 3);
			}
            // Index 39 at y 975.
            posBugSurprise[39] = GUI.Toggle(new Rect(0,975,120,20), posBugSurprise[39], "Red HonCom");
			if (posBugSurprise[39]) {
				GUI.Label(new Rect( 130, 975, 30, 20), "Prob");
				posBugSurpriseProb[39] = GUI.TextField(new Rect( 165, 975, 25, 20), posBugSurpriseProb[39], 3);
				GUI.Label(new Rect( 205, 975, 40, 20), "Count");
				redHcCount = GUI.TextField(new Rect( 250, 975, 25, 20), redHcCount, 3);
			}
            // Index 40 at y 1000, the last HonCom row.
            posBugSurprise[40] = GUI.Toggle(new Rect(0,1000,120,20), posBugSurprise[40], "Pink HonCom");
			if (posBugSurprise[40]) {
				GUI.Label(new Rect( 130, 1000, 30, 20), "Prob");
				posBugSurpriseProb[40] = GUI.TextField(new Rect( 165, 1000, 25, 20), posBugSurpriseProb[40], 3);
				GUI.Label(new Rect( 205, 1000, 40, 20), "Count");
				pinkHcCount = GUI.TextField(new Rect( 250, 1000, 25, 20), pinkHcCount, 3);
			}
            // The Gift group covers indices 41 to 48 at y 1025 to 1200, each with a Count field
            // stored in a per-colour Gift count string.
            posBugSurprise[41] = GUI.Toggle(new Rect(0,1025,120,20), posBugSurprise[41], "Normal Gift");
			if (posBugSurprise[41]) {
				GUI.Label(new Rect( 130, 1025, 30, 20), "Prob");
				posBugSurpriseProb[41] = GUI.TextField(new Rect( 165, 1025, 25, 20), posBugSurpriseProb[41], 3);
				GUI.Label(new Rect( 205, 1025, 40, 20), "Count");
				normalGiftCount = GUI.TextField(new Rect( 250, 1025, 25, 20), normalGiftCount, 3);
			}
            // Index 42 at y 1050.
            posBugSurprise[42] = GUI.Toggle(new Rect(0,1050,120,20), posBugSurprise[42], "Blue Gift");
			if (posBugSurprise[42]) {
				GUI.Label(new Rect( 130, 1050, 30, 20), "Prob");
				posBugSurpriseProb[42] = GUI.TextField(new Rect( 165, 1050, 25, 20), posBugSurpriseProb[42], 3);
				GUI.Label(new Rect( 205, 1050, 40, 20), "Count");
				blueGiftCount = GUI.TextField(new Rect( 250, 1050, 25, 20), blueGiftCount, 3);
			}
            // Index 43 at y 1075.
            posBugSurprise[43] = GUI.Toggle(new Rect(0,1075,120,20), posBugSurprise[43], "Orange Gift");
			if (posBugSurprise[43]) {
				GUI.Label(new Rect( 130, 1075, 30, 20), "Prob");
				posBugSurpriseProb[43] = GUI.TextField(new Rect( 165, 1075, 25, 20), posBugSurpriseProb[43], 3);
				GUI.Label(new Rect( 205, 1075, 40, 20), "Count");
				orangeGiftCount = GUI.TextField(new Rect( 250, 1075, 25, 20), orangeGiftCount, 3);
			}
            // Index 44 at y 1100.
            posBugSurprise[44] = GUI.Toggle(new Rect(0,1100,120,20), posBugSurprise[44], "Purple Gift");
			if (posBugSurprise[44]) {
				GUI.Label(new Rect( 130, 1100, 30, 20), "Prob");
				posBugSurpriseProb[44] = GUI.TextField(new Rect( 165, 1100, 25, 20), posBugSurpriseProb[44], 3);
				GUI.Label(new Rect( 205, 1100, 40, 20), "Count");
				purpleGiftCount = GUI.TextField(new Rect( 250, 1100, 25, 20), purpleGiftCount, 3);
			}
            // Index 45 at y 1125.
            posBugSurprise[45] = GUI.Toggle(new Rect(0,1125,120,20), posBugSurprise[45], "Yellow Gift");
			if (posBugSurprise[45]) {
				GUI.Label(new Rect( 130, 1125, 30, 20), "Prob");
				posBugSurpriseProb[45] = GUI.TextField(new Rect( 165, 1125, 25, 20), posBugSurpriseProb[45], 3);
				GUI.Label(new Rect( 205, 1125, 40, 20), "Count");
				yellowGiftCount = GUI.TextField(new Rect( 250, 1125, 25, 20), yellowGiftCount, 3);
			}
            // Index 46 at y 1150.
            posBugSurprise[46] = GUI.Toggle(new Rect(0,1150,120,20), posBugSurprise[46], "Green Gift");
			if (posBugSurprise[46]) {
				GUI.Label(new Rect( 130, 1150, 30, 20), "Prob");
				posBugSurpriseProb[46] = GUI.TextField(new Rect( 165, 1150, 25, 20), posBugSurpriseProb[46], 3);
				GUI.Label(new Rect( 205, 1150, 40, 20), "Count");
				greenGiftCount = GUI.TextField(new Rect( 250, 1150, 25, 20), greenGiftCount, 3);
			}
            // Index 47 at y 1175.
            posBugSurprise[47] = GUI.Toggle(new Rect(0,1175,120,20), posBugSurprise[47], "Red Gift");
			if (posBugSurprise[47]) {
				GUI.Label(new Rect( 130, 1175, 30, 20), "Prob");
				posBugSurpriseProb[47] = GUI.TextField(new Rect( 165, 1175, 25, 20), posBugSurpriseProb[47], 3);
				GUI.Label(new Rect( 205, 1175, 40, 20), "Count");
				redGiftCount = GUI.TextField(new Rect( 250, 1175, 25, 20), redGiftCount, 3);
			}
            // Index 48 at y 1200, the last Gift row.
            posBugSurprise[48] = GUI.Toggle(new Rect(0,1200,120,20), posBugSurprise[48], "Pink Gift");
			if (posBugSurprise[48]) {
				GUI.Label(new Rect( 130, 1200, 30, 20), "Prob");
				posBugSurpriseProb[48] = GUI.TextField(new Rect( 165, 1200, 25, 20), posBugSurpriseProb[48], 3);
				GUI.Label(new Rect( 205, 1200, 40, 20), "Count");
				pinkGiftCount = GUI.TextField(new Rect( 250, 1200, 25, 20), pinkGiftCount, 3);
			}
            // The Key group covers indices 49 to 56 at y 1225 to 1400. These rows have a
            // probability field only and no Count field.
            posBugSurprise[49] = GUI.Toggle(new Rect(0,1225,120,20), posBugSurprise[49], "Norma Key");
			if (posBugSurprise[49]) {
				GUI.Label(new Rect( 130, 1225, 30, 20), "Prob");
				posBugSurpriseProb[49] = GUI.TextField(new Rect( 165, 1225, 25, 20), posBugSurpriseProb[49], 3);
			}
            // Index 50 at y 1250.
            posBugSurprise[50] = GUI.Toggle(new Rect(0,1250,120,20), posBugSurprise[50], "Blue Key");
			if (posBugSurprise[50]) {
				GUI.Label(new Rect( 130, 1250, 30, 20), "Prob");
				posBugSurpriseProb[50] = GUI.TextField(new Rect( 165, 1250, 25, 20), posBugSurpriseProb[50], 3);
			}
            // Index 51 at y 1275.
            posBugSurprise[51] = GUI.Toggle(new Rect(0,1275,120,20), posBugSurprise[51], "Orange Key");
			if (posBugSurprise[51]) {
				GUI.Label(new Rect( 130, 1275, 30, 20), "Prob");
				posBugSurpriseProb[51] = GUI.TextField(new Rect( 165, 1275, 25, 20), posBugSurpriseProb[51], 3);
			}
            // Index 52 at y 1300.
            posBugSurprise[52] = GUI.Toggle(new Rect(0,1300,120,20), posBugSurprise[52], "Purple Key");
			if (posBugSurprise[52]) {
				GUI.Label(new Rect( 130, 1300, 30, 20), "Prob");
				posBugSurpriseProb[52] = GUI.TextField(new Rect( 165, 1300, 25, 20), posBugSurpriseProb[52], 3);
			}
            // Index 53 at y 1325.
            posBugSurprise[53] = GUI.Toggle(new Rect(0,1325,120,20), posBugSurprise[53], "Yellow Key");
			if (posBugSurprise[53]) {
				GUI.Label(new Rect( 130, 1325, 30, 20), "Prob");
				posBugSurpriseProb[53] = GUI.TextField(new Rect( 165, 1325, 25, 20), posBugSurpriseProb[53], 3);
			}
            // Index 54 at y 1350.
            posBugSurprise[54] = GUI.Toggle(new Rect(0,1350,120,20), posBugSurprise[54], "Green Key");
			if (posBugSurprise[54]) {
				GUI.Label(new Rect( 130, 1350, 30, 20), "Prob");
				posBugSurpriseProb[54] = GUI.TextField(new Rect( 165, 1350, 25, 20), posBugSurpriseProb[54], 3);
			}
            // Index 55 at y 1375.
            posBugSurprise[55] = GUI.Toggle(new Rect(0,1375,120,20), posBugSurprise[55], "Red Key");
			if (posBugSurprise[55]) {
				GUI.Label(new Rect( 130, 1375, 30, 20), "Prob");
				posBugSurpriseProb[55] = GUI.TextField(new Rect( 165, 1375, 25, 20), posBugSurpriseProb[55], 3);
			}
            // Index 56 at y 1400, the last Key row.
            posBugSurprise[56] = GUI.Toggle(new Rect(0,1400,120,20), posBugSurprise[56], "Pink Key");
			if (posBugSurprise[56]) {
				GUI.Label(new Rect( 130, 1400, 30, 20), "Prob");
				posBugSurpriseProb[56] = GUI.TextField(new Rect( 165, 1400, 25, 20), posBugSurpriseProb[56], 3);
			}
            // The Time group covers indices 57 to 64 at y 1425 to 1600; for example index 57 gives
            // 57 × 25 = 1425. Each row also has a Count field stored in a per-colour Time count
            // string.
            posBugSurprise[57] = GUI.Toggle(new Rect(0,1425,120,20), posBugSurprise[57], "Normal Time");
			if (posBugSurprise[57]) {
				GUI.Label(new Rect( 130, 1425, 30, 20), "Prob");
				posBugSurpriseProb[57] = GUI.TextField(new Rect( 165, 1425, 25, 20), posBugSurpriseProb[57], 3);
				GUI.Label(new Rect( 205, 1425, 40, 20), "Count");
				normalTimeCount = GUI.TextField(new Rect( 250, 1425, 25, 20), normalTimeCount, 3);
			}
            // Index 58 at y 1450.
            posBugSurprise[58] = GUI.Toggle(new Rect(0,1450,120,20), posBugSurprise[58], "Blue Time");
			if (posBugSurprise[58]) {
				GUI.Label(new Rect( 130, 1450, 30, 20), "Prob");
				posBugSurpriseProb[58] = GUI.TextField(new Rect( 165, 1450, 25, 20), posBugSurpriseProb[58], 3);
				GUI.Label(new Rect( 205, 1450, 40, 20), "Count");
				blueTimeCount = GUI.TextField(new Rect( 250, 1450, 25, 20), blueTimeCount, 3);
			}
            // Index 59 at y 1475.
            posBugSurprise[59] = GUI.Toggle(new Rect(0,1475,120,20), posBugSurprise[59], "Orange Time");
			if (posBugSurprise[59]) {
				GUI.Label(new Rect( 130, 1475, 30, 20), "Prob");
				posBugSurpriseProb[59] = GUI.TextField(new Rect( 165, 1475, 25, 20), posBugSurpriseProb[59], 3);
				GUI.Label(new Rect( 205, 1475, 40, 20), "Count");
				orangeTimeCount = GUI.TextField(new Rect( 250, 1475, 25, 20), orangeTimeCount, 3);
			}
            // Index 60 at y 1500.
            posBugSurprise[60] = GUI.Toggle(new Rect(0,1500,120,20), posBugSurprise[60], "Purple Time");
			if (posBugSurprise[60]) {
				GUI.Label(new Rect( 130, 1500, 30, 20), "Prob");
				posBugSurpriseProb[60] = GUI.TextField(new Rect( 165, 1500, 25, 20), posBugSurpriseProb[60], 3);
				GUI.Label(new Rect( 205, 1500, 40, 20), "Count");
				purpleTimeCount = GUI.TextField(new Rect( 250, 1500, 25, 20), purpleTimeCount, 3);
			}
            // Index 61 at y 1525.
            posBugSurprise[61] = GUI.Toggle(new Rect(0,1525,120,20), posBugSurprise[61], "Yellow Time");
			if (posBugSurprise[61]) {
				GUI.Label(new Rect( 130, 1525, 30, 20), "Prob");
				posBugSurpriseProb[61] = GUI.TextField(new Rect( 165, 1525, 25, 20), posBugSurpriseProb[61], 3);
				GUI.Label(new Rect( 205, 1525, 40, 20), "Count");
				yellowTimeCount = GUI.TextField(new Rect( 250, 1525, 25, 20), yellowTimeCount, 3);
			}
            // Index 62 at y 1550.
            posBugSurprise[62] = GUI.Toggle(new Rect(0,1550,120,20), posBugSurprise[62], "Green Time");
			if (posBugSurprise[62]) {
				GUI.Label(new Rect( 130, 1550, 30, 20), "Prob");
				posBugSurpriseProb[62] = GUI.TextField(new Rect( 165, 1550, 25, 20), posBugSurpriseProb[62], 3);
				GUI.Label(new Rect( 205, 1550, 40, 20), "Count");
				greenTimeCount = GUI.TextField(new Rect( 250, 1550, 25, 20), greenTimeCount, 3);
			}
            // Index 63 at y 1575.
            posBugSurprise[63] = GUI.Toggle(new Rect(0,1575,120,20), posBugSurprise[63], "Red Time");
			if (posBugSurprise[63]) {
				GUI.Label(new Rect( 130, 1575, 30, 20), "Prob");
				posBugSurpriseProb[63] = GUI.TextField(new Rect( 165, 1575, 25, 20), posBugSurpriseProb[63], 3);
				GUI.Label(new Rect( 205, 1575, 40, 20), "Count");
				redTimeCount = GUI.TextField(new Rect( 250, 1575, 25, 20), redTimeCount, 3);
			}
            // Index 64 at y 1600, the last Time row.
            posBugSurprise[64] = GUI.Toggle(new Rect(0,1600,120,20), posBugSurprise[64], "Pink Time");
			if (posBugSurprise[64]) {
				GUI.Label(new Rect( 130, 1600, 30, 20), "Prob");
				posBugSurpriseProb[64] = GUI.TextField(new Rect( 165, 1600, 25, 20), posBugSurpriseProb[64], 3);
				GUI.Label(new Rect( 205, 1600, 40, 20), "Count");
				pinkTimeCount = GUI.TextField(new Rect( 250, 1600, 25, 20), pinkTimeCount, 3);
			}
			// Dragon Ball is a single entry at index 65, y 1625, with no colour variants and no
			// count.
			posBugSurprise[65] = GUI.Toggle(new Rect(0,1625,120,20), posBugSurprise[65], "Dragon Ball");
			if (posBugSurprise[65]) {
				GUI.Label(new Rect( 130, 1625, 30, 20), "Prob");
				posBugSurpriseProb[65] = GUI.TextField(new Rect( 165, 1625, 25, 20), posBugSurpriseProb[65], 3);
			}
            // The Cross group covers indices 66 to 73 at y 1650 to 1825, probability only.
            posBugSurprise[66] = GUI.Toggle(new Rect(0,1650,120,20), posBugSurprise[66], "Normal Cross");
			if (posBugSurprise[66]) {
				GUI.Label(new Rect( 130, 1650, 30, 20), "Prob");
				posBugSurpriseProb[66] = GUI.TextField(new Rect( 165, 1650, 25, 20), posBugSurpriseProb[66], 3);
			}
            // Index 67 at y 1675.
            posBugSurprise[67] = GUI.Toggle(new Rect(0,1675,120,20), posBugSurprise[67], "Blue Cross");
			if (posBugSurprise[67]) {
				GUI.Label(new Rect( 130, 1675, 30, 20), "Prob");
				posBugSurpriseProb[67] = GUI.TextField(new Rect( 165, 1675, 25, 20), posBugSurpriseProb[67], 3);
			}
            // Index 68 at y 1700.
            posBugSurprise[68] = GUI.Toggle(new Rect(0,1700,120,20), posBugSurprise[68], "Orange Cross");
			if (posBugSurprise[68]) {
				GUI.Label(new Rect( 130, 1700, 30, 20), "Prob");
				posBugSurpriseProb[68] = GUI.TextField(new Rect( 165, 1700, 25, 20), posBugSurpriseProb[68], 3);
			}
            // Index 69 at y 1725.
            posBugSurprise[69] = GUI.Toggle(new Rect(0,1725,120,20), posBugSurprise[69], "Purpe Cross");
			if (posBugSurprise[69]) {
				GUI.Label(new Rect( 130, 1725, 30, 20), "Prob");
				posBugSurpriseProb[69] = GUI.TextField(new Rect( 165, 1725, 25, 20), posBugSurpriseProb[69], 3);
			}
            // Index 70 at y 1750.
            posBugSurprise[70] = GUI.Toggle(new Rect(0,1750,120,20), posBugSurprise[70], "Yellow Cross");
			if (posBugSurprise[70]) {
				GUI.Label(new Rect( 130, 1750, 30, 20), "Prob");
				posBugSurpriseProb[70] = GUI.TextField(new Rect( 165, 1750, 25, 20), posBugSurpriseProb[70], 3);
			}
            // Index 71 at y 1775.
            posBugSurprise[71] = GUI.Toggle(new Rect(0,1775,120,20), posBugSurprise[71], "Green Cross");
			if (posBugSurprise[71]) {
				GUI.Label(new Rect( 130, 1775, 30, 20), "Prob");
				posBugSurpriseProb[71] = GUI.TextField(new Rect( 165, 1775, 25, 20), posBugSurpriseProb[71], 3);
			}
            // Index 72 at y 1800.
            posBugSurprise[72] = GUI.Toggle(new Rect(0,1800,120,20), posBugSurprise[72], "Red Cross");
			if (posBugSurprise[72]) {
				GUI.Label(new Rect( 130, 1800, 30, 20), "Prob");
				posBugSurpriseProb[72] = GUI.TextField(new Rect( 165, 1800, 25, 20), posBugSurpriseProb[72], 3);
			}
            // Index 73 at y 1825, the last Cross row.
            posBugSurprise[73] = GUI.Toggle(new Rect(0,1825,120,20), posBugSurprise[73], "Pink Cross");
			if (posBugSurprise[73]) {
				GUI.Label(new Rect( 130, 1825, 30, 20), "Prob");
				posBugSurpriseProb[73] = GUI.TextField(new Rect( 165, 1825, 25, 20), posBugSurpriseProb[73], 3);
			}
            // The StripeH group covers indices 74 to 81 at y 1850 to 2025, probability only.
            posBugSurprise[74] = GUI.Toggle(new Rect(0,1850,120,20), posBugSurprise[74], "Normal StripeH");
			if (posBugSurprise[74]) {
				GUI.Label(new Rect( 130, 1850, 30, 20), "Prob");
				posBugSurpriseProb[74] = GUI.TextField(new Rect( 165, 1850, 25, 20), posBugSurpriseProb[74], 3);
			}
            // Index 75 at y 1875.
            posBugSurprise[75] = GUI.Toggle(new Rect(0,1875,120,20), posBugSurprise[75], "Blue StripeH");
			if (posBugSurprise[75]) {
				GUI.Label(new Rect( 130, 1875, 30, 20), "Prob");
				posBugSurpriseProb[75] = GUI.TextField(new Rect( 165, 1875, 25, 20), posBugSurpriseProb[75], 3);
			}
            // Index 76 at y 1900.
            posBugSurprise[76] = GUI.Toggle(new Rect(0,1900,120,20), posBugSurprise[76], "Orange StripeH");
			if (posBugSurprise[76]) {
				GUI.Label(new Rect( 130, 1900, 30, 20), "Prob");
				posBugSurpriseProb[76] = GUI.TextField(new Rect( 165, 1900, 25, 20), posBugSurpriseProb[76], 3);
			}
            // Index 77 at y 1925.
            posBugSurprise[77] = GUI.Toggle(new Rect(0,1925,120,20), posBugSurprise[77], "Purple StripeH");
			if (posBugSurprise[77]) {
				GUI.Label(new Rect( 130, 1925, 30, 20), "Prob");
				posBugSurpriseProb[77] = GUI.TextField(new Rect( 165, 1925, 25, 20), posBugSurpriseProb[77], 3);
			}
            // Index 78 at y 1950.
            posBugSurprise[78] = GUI.Toggle(new Rect(0,1950,120,20), posBugSurprise[78], "Yellow StripeH");
			if (posBugSurprise[78]) {
				GUI.Label(new Rect( 130, 1950, 30, 20), "Prob");
				posBugSurpriseProb[78] = GUI.TextField(new Rect( 165, 1950, 25, 20), posBugSurpriseProb[78], 3);
			}
            // Index 79 at y 1975.
            posBugSurprise[79] = GUI.Toggle(new Rect(0,1975,120,20), posBugSurprise[79], "Green StripeH");
			if (posBugSurprise[79]) {
				GUI.Label(new Rect( 130, 1975, 30, 20), "Prob");
				posBugSurpriseProb[79] = GUI.TextField(new Rect( 165, 1975, 25, 20), posBugSurpriseProb[79], 3);
			}
            // Index 80 at y 2000.
            posBugSurprise[80] = GUI.Toggle(new Rect(0,2000,120,20), posBugSurprise[80], "Red StripeH");
			if (posBugSurprise[80]) {
				GUI.Label(new Rect( 130, 2000, 30, 20), "Prob");
				posBugSurpriseProb[80] = GUI.TextField(new Rect( 165, 2000, 25, 20), posBugSurpriseProb[80], 3);
			}
            // Index 81 at y 2025, the last StripeH row.
            posBugSurprise[81] = GUI.Toggle(new Rect(0,2025,120,20), posBugSurprise[81], "Pink StripeH");
			if (posBugSurprise[81]) {
				GUI.Label(new Rect( 130, 2025, 30, 20), "Prob");
				posBugSurpriseProb[81] = GUI.TextField(new Rect( 165, 2025, 25, 20), posBugSurpriseProb[81], 3);
			}
            // The StripeV group covers indices 82 to 89 at y 2050 to 2225 and is the last group,
            // so index 89 is the highest this panel touches.
            posBugSurprise[82] = GUI.Toggle(new Rect(0,2050,120,20), posBugSurprise[82], "Normal StripeV");
			if (posBugSurprise[82]) {
				GUI.Label(new Rect( 130, 2050, 30, 20), "Prob");
				posBugSurpriseProb[82] = GUI.TextField(new Rect( 165, 2050, 25, 20), posBugSurpriseProb[82], 3);
			}
            // Index 83 at y 2075.
            posBugSurprise[83] = GUI.Toggle(new Rect(0,2075,120,20), posBugSurprise[83], "Blue StripeV");
			if (posBugSurprise[83]) {
				GUI.Label(new Rect( 130, 2075, 30, 20), "Prob");
				posBugSurpriseProb[83] = GUI.TextField(new Rect( 165, 2075, 25, 20), posBugSurpriseProb[83], 3);
			}
            // Index 84 at y 2100.
            posBugSurprise[84] = GUI.Toggle(new Rect(0,2100,120,20), posBugSurprise[84], "Orange StripeV");
			if (posBugSurprise[84]) {
				GUI.Label(new Rect( 130, 2100, 30, 20), "Prob");
				posBugSurpriseProb[84] = GUI.TextField(new Rect( 165, 2100, 25, 20), posBugSurpriseProb[84], 3);
			}
            // Index 85 at y 2125.
            posBugSurprise[85] = GUI.Toggle(new Rect(0,2125,120,20), posBugSurprise[85], "Purple StripeV");
			if (posBugSurprise[85]) {
				GUI.Label(new Rect( 130, 2125, 30, 20), "Prob");
				posBugSurpriseProb[85] = GUI.TextField(new Rect( 165, 2125, 25, 20), posBugSurpriseProb[85], 3);
			}
            // Index 86 at y 2150.
            posBugSurprise[86] = GUI.Toggle(new Rect(0,2150,120,20), posBugSurprise[86], "Yellow StripeV");
			if (posBugSurprise[86]) {
				GUI.Label(new Rect( 130, 2150, 30, 20), "Prob");
				posBugSurpriseProb[86] = GUI.TextField(new Rect( 165, 2150, 25, 20), posBugSurpriseProb[86], 3);
			}
            // Index 87 at y 2175.
            posBugSurprise[87] = GUI.Toggle(new Rect(0,2175,120,20), posBugSurprise[87], "Green StripeV");
			if (posBugSurprise[87]) {
				GUI.Label(new Rect( 130, 2175, 30, 20), "Prob");
				posBugSurpriseProb[87] = GUI.TextField(new Rect( 165, 2175, 25, 20), posBugSurpriseProb[87], 3);
			}
            // Index 88 at y 2200.
            posBugSurprise[88] = GUI.Toggle(new Rect(0,2200,120,20), posBugSurprise[88], "Red StripeV");
			if (posBugSurprise[88]) {
				GUI.Label(new Rect( 130, 2200, 30, 20), "Prob");
				posBugSurpriseProb[88] = GUI.TextField(new Rect( 165, 2200, 25, 20), posBugSurpriseProb[88], 3);
			}
            // Index 89 at y 2225; its row ends at 2245, inside the 2300-pixel content height.
            posBugSurprise[89] = GUI.Toggle(new Rect(0,2225,120,20), posBugSurprise[89], "Pink StripeV");
			if (posBugSurprise[89]) {
				GUI.Label(new Rect( 130, 2225, 30, 20), "Prob");
				posBugSurpriseProb[89] = GUI.TextField(new Rect( 165, 2225, 25, 20), posBugSurpriseProb[89], 3);
			}

			// Closes the scroll view opened above. It sits inside the same if, so Begin and End
			// are both skipped when the panel is off; drawing anything outside the panel before
			// this call would place it inside the scrolled area.
			GUI.EndScrollView(); 
		}
		// The spider toggle sits at y 151, just below the positive panel's visible area, which
		// spans y 22 to 152. It is drawn whether or not that panel is open, so its position does
		// not move.
		spiderProb = 	GUI.Toggle(new Rect(0,151,170,20), spiderProb, "Spider Probablity");
		if(spiderProb){
			// The visible area is 240 by 129 pixels, while the content is 400 by 100, so only
			// horizontal scrolling is possible. The offset is kept in scrollPosition1, separate
			// from the other two panels.
			scrollPosition1 = GUI.BeginScrollView(new Rect(0,173,240,129), scrollPosition1, new Rect(0, 0, 400, 100));
            // Only odd indices 1, 3 and 5 of spiderSurprise and spiderSurpriseProb are drawn here,
            // so the arrays need at least 6 entries. Entries 0, 2 and 4 are neither shown nor
            // changed by this window.
            spiderSurprise[1] = GUI.Toggle(new Rect(0,0,120,20), spiderSurprise[1], "Web 2x2");
			if (spiderSurprise[1]) {
				GUI.Label(new Rect( 130, 0, 30, 20), "Prob");
				// Same three-character raw string as in the other panels; it is kept while the
				// toggle is off.
				spiderSurpriseProb[1] = GUI.TextField(new Rect( 165, 0, 25, 20), spiderSurpriseProb[1], 3);
			}
            // Index 3 is drawn at y 25, the second row, because rows follow drawing order and not
            // the array index.
            spiderSurprise[3] = GUI.Toggle(new Rect(0,25,120,20), spiderSurprise[3], "Web H");
			if (spiderSurprise[3]) {
				GUI.Label(new Rect( 130, 25, 30, 20), "Prob");
				spiderSurpriseProb[3] = GUI.TextField(new Rect( 165, 25, 25, 20), spiderSurpriseProb[3], 3);
			}
            // Index 5 is drawn at y 50, the third and last row, ending at 70 inside the 100-pixel
            // content height.
            spiderSurprise[5] = GUI.Toggle(new Rect(0,50,120,20), spiderSurprise[5], "Web V");
			if (spiderSurprise[5]) {
				GUI.Label(new Rect( 130, 50, 30, 20), "Prob");
				spiderSurpriseProb[5] = GUI.TextField(new Rect( 165, 50, 25, 20), spiderSurpriseProb[5], 3);
			}
			// Closes the spider scroll view inside the same if that opened it.
			GUI.EndScrollView();
		}
		// The negative panel starts at x 240, to the right of the positive and spider panels, and
		// its toggle works the same way: the value returned is written back and read at once.
		NegBugProb = 	GUI.Toggle(new Rect(240,2,170,20), NegBugProb, "Negative Bug Probablity");
		if(NegBugProb){
			 // Visible area 240 by 130 at (240,22), content 400 by 800, offset kept in
			 // scrollPosition2. Inside the view, coordinates start again at 0, so the rows below
			 // use x 0 even though the panel sits at x 240 in the window.
			 scrollPosition2 = GUI.BeginScrollView(new Rect(240,22,240,130), scrollPosition2, new Rect(0, 0, 400, 800));
			// Icons again sit at x 110 in 25-pixel steps, starting at y 25. Health_2 is reused for
			// rows at 25 to 75 and 175 to 225, Health_4 for 100 to 150 and 250 to 300, and
			// Health_5 for 325 to 375.
			GUI.DrawTexture(new Rect(110, 25, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_2", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 50, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_2", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 75, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_2", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 100, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_4", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 125, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_4", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 150, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_4", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 175, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_2", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 200, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_2", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 225, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_2", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 250, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_4", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 275, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_4", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 300, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_4", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 325, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_5", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 350, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_5", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 375, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Health_5", typeof(Texture2D)));
			// Four single icons follow at y 400 to 475, each drawn from its own resource.
			GUI.DrawTexture(new Rect(110, 400, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/DoubleJelly_Candy", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 425, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Jelly_Candy", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 450, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/StrongJelly", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 475, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Jelly", typeof(Texture2D)));
			// Licorice at 500 and SpecialRock at 525 are the last single icons; the column then
			// skips to 575.
			GUI.DrawTexture(new Rect(110, 500, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Licorice", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 525, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/SpecialRock", typeof(Texture2D)));
			// Lock icons for candies 1 to 7 at y 575 to 725; the last ends at 745, inside the
			// 800-pixel content height.
			GUI.DrawTexture(new Rect(110, 575, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_1_lock", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 600, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_2_lock", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 625, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_3_lock", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 650, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_4_lock", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 675, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_5_lock", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 700, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_6_lock", typeof(Texture2D)));
			GUI.DrawTexture(new Rect(110, 725, 20, 20), (Texture2D)Resources.Load("ImagesForCreator/Candy_7_lock", typeof(Texture2D)));
            // Negative rows use the same layout as the positive ones: y equals 25 times the index
            // in negBugSurprise, with the probability field capped at three characters.
            negBugSurprise[0] = GUI.Toggle(new Rect(0,0,120,20), negBugSurprise[0], "Space");
			if (negBugSurprise[0]) {
				GUI.Label(new Rect( 130, 0, 30, 20), "Prob");
				negBugSurpriseProb[0] = GUI.TextField(new Rect( 165, 0, 25, 20), negBugSurpriseProb[0], 3);
			}
            // Indices 1 to 6 use the short labels shown, ending in -c; indices 7 to 12 repeat the
            // same pattern ending in -e.
            negBugSurprise[1] = GUI.Toggle(new Rect(0,25,120,20), negBugSurprise[1], "2s-2j-c");
			if (negBugSurprise[1]) {
				GUI.Label(new Rect( 130, 25, 30, 20), "Prob");
				negBugSurpriseProb[1] = GUI.TextField(new Rect( 165, 25, 25, 20), negBugSurpriseProb[1], 3);
			}
            // Index 2 at y 50.
            negBugSurprise[2] = GUI.Toggle(new Rect(0,50,120,20), negBugSurprise[2], "2s-1j-c");
			if (negBugSurprise[2]) {
				GUI.Label(new Rect( 130, 50, 30, 20), "Prob");
				negBugSurpriseProb[2] = GUI.TextField(new Rect( 165, 50, 25, 20), negBugSurpriseProb[2], 3);
			}
            // Index 3 at y 75.
            negBugSurprise[3] = GUI.Toggle(new Rect(0,75,120,20), negBugSurprise[3], "2s-0j-c");
			if (negBugSurprise[3]) {
				GUI.Label(new Rect( 130, 75, 30, 20), "Prob");
				negBugSurpriseProb[3] = GUI.TextField(new Rect( 165, 75, 25, 20), negBugSurpriseProb[3], 3);
			}
            // Index 4 at y 100.
            negBugSurprise[4] = GUI.Toggle(new Rect(0,100,120,20), negBugSurprise[4], "1s-2j-c");
			if (negBugSurprise[4]) {
				GUI.Label(new Rect( 130, 100, 30, 20), "Prob");
				negBugSurpriseProb[4] = GUI.TextField(new Rect( 165, 100, 25, 20), negBugSurpriseProb[4], 3);
			}
            // Index 5 at y 125.
            negBugSurprise[5] = GUI.Toggle(new Rect(0,125,120,20), negBugSurprise[5], "1s-1j-c");
			if (negBugSurprise[5]) {
				GUI.Label(new Rect( 130, 125, 30, 20), "Prob");
				negBugSurpriseProb[5] = GUI.TextField(new Rect( 165, 125, 25, 20), negBugSurpriseProb[5], 3);
			}
            // Index 6 at y 150, the last -c row of the first set.
            negBugSurprise[6] = GUI.Toggle(new Rect(0,150,120,20), negBugSurprise[6], "1s-0j-c");
			if (negBugSurprise[6]) {
				GUI.Label(new Rect( 130, 150, 30, 20), "Prob");
				negBugSurpriseProb[6] = GUI.TextField(new Rect( 165, 150, 25, 20), negBugSurpriseProb[6], 3);
			}
            // Index 7 at y 175 begins the -e set, which mirrors indices 1 to 6.
            negBugSurprise[7] = GUI.Toggle(new Rect(0,175,120,20), negBugSurprise[7], "2s-2j-e");
			if (negBugSurprise[7]) {
				GUI.Label(new Rect( 130, 175, 30, 20), "Prob");
				negBugSurpriseProb[7] = GUI.TextField(new Rect( 165, 175, 25, 20), negBugSurpriseProb[7], 3);
			}
            // Index 8 at y 200.
            negBugSurprise[8] = GUI.Toggle(new Rect(0,200,120,20), negBugSurprise[8], "2s-1j-e");
			if (negBugSurprise[8]) {
				GUI.Label(new Rect( 130, 200, 30, 20), "Prob");
				negBugSurpriseProb[8] = GUI.TextField(new Rect( 165, 200, 25, 20), negBugSurpriseProb[8], 3);
			}
            // Index 9 at y 225.
            negBugSurprise[9] = GUI.Toggle(new Rect(0,225,120,20), negBugSurprise[9], "2s-0j-e");
			if (negBugSurprise[9]) {
				GUI.Label(new Rect( 130, 225, 30, 20), "Prob");
				negBugSurpriseProb[9] = GUI.TextField(new Rect( 165, 225, 25, 20), negBugSurpriseProb[9], 3);
			}
            // Index 10 at y 250.
            negBugSurprise[10] = GUI.Toggle(new Rect(0,250,120,20), negBugSurprise[10], "1s-2j-e");
			if (negBugSurprise[10]) {
				GUI.Label(new Rect( 130, 250, 30, 20), "Prob");
				negBugSurpriseProb[10] = GUI.TextField(new Rect( 165, 250, 25, 20), negBugSurpriseProb[10], 3);
			}
            // Index 11 at y 275.
            negBugSurprise[11] = GUI.Toggle(new Rect(0,275,120,20), negBugSurprise[11], "1s-1j-e");
			if (negBugSurprise[11]) {
				GUI.Label(new Rect( 130, 275, 30, 20), "Prob");
				negBugSurpriseProb[11] = GUI.TextField(new Rect( 165, 275, 25, 20), negBugSurpriseProb[11], 3);
			}
            // Index 12 at y 300, the last row of the -e set.
            negBugSurprise[12] = GUI.Toggle(new Rect(0,300,120,20), negBugSurprise[12], "1s-0j-e");
			if (negBugSurprise[12]) {
				GUI.Label(new Rect( 130, 300, 30, 20), "Prob");
				negBugSurpriseProb[12] = GUI.TextField(new Rect( 165, 300, 25, 20), negBugSurpriseProb[12], 3);
			}
            // Indices 13 to 15 are the W rows at y 325 to 375.
            negBugSurprise[13] = GUI.Toggle(new Rect(0,325,120,20), negBugSurprise[13], "W-2j");
			if (negBugSurprise[13]) {
				GUI.Label(new Rect( 130, 325, 30, 20), "Prob");
				negBugSurpriseProb[13] = GUI.TextField(new Rect( 165, 325, 25, 20), negBugSurpriseProb[13], 3);
			}
            // Index 14 at y 350.
            negBugSurprise[14] = GUI.Toggle(new Rect(0,350,120,20), negBugSurprise[14], "W-1j");
			if (negBugSurprise[14]) {
				GUI.Label(new Rect( 130, 350, 30, 20), "Prob");
				negBugSurpriseProb[14] = GUI.TextField(new Rect( 165, 350, 25, 20), negBugSurpriseProb[14], 3);
			}
            // Index 15 at y 375.
            negBugSurprise[15] = GUI.Toggle(new Rect(0,375,120,20), negBugSurprise[15], "W-0j");
			if (negBugSurprise[15]) {
				GUI.Label(new Rect( 130, 375, 30, 20), "Prob");
				negBugSurpriseProb[15] = GUI.TextField(new Rect( 165, 375, 25, 20), negBugSurpriseProb[15], 3);
			}
            // Indices 16 to 19 are four rows at y 400 to 475, two ending -c and two ending -e.
            negBugSurprise[16] = GUI.Toggle(new Rect(0,400,120,20), negBugSurprise[16], "2j-c");
			if (negBugSurprise[16]) {
				GUI.Label(new Rect( 130, 400, 30, 20), "Prob");
				negBugSurpriseProb[16] = GUI.TextField(new Rect( 165, 400, 25, 20), negBugSurpriseProb[16], 3);
			}
            // Index 17 at y 425.
            negBugSurprise[17] = GUI.Toggle(new Rect(0,425,120,20), negBugSurprise[17], "1j-c");
			if (negBugSurprise[17]) {
				GUI.Label(new Rect( 130, 425, 30, 20), "Prob");
				negBugSurpriseProb[17] = GUI.TextField(new Rect( 165, 425, 25, 20), negBugSurpriseProb[17], 3);
			}
            // Index 18 at y 450.
            negBugSurprise[18] = GUI.Toggle(new Rect(0,450,120,20), negBugSurprise[18], "2j-e");
			if (negBugSurprise[18]) {
				GUI.Label(new Rect( 130, 450, 30, 20), "Prob");
				negBugSurpriseProb[18] = GUI.TextField(new Rect( 165, 450, 25, 20), negBugSurpriseProb[18], 3);
			}
            // Index 19 at y 475.
            negBugSurprise[19] = GUI.Toggle(new Rect(0,475,120,20), negBugSurprise[19], "1j-e");
			if (negBugSurprise[19]) {
				GUI.Label(new Rect( 130, 475, 30, 20), "Prob");
				negBugSurpriseProb[19] = GUI.TextField(new Rect( 165, 475, 25, 20), negBugSurpriseProb[19], 3);
			}
            // Shell at index 20, y 500, is a single entry with probability only.
            negBugSurprise[20] = GUI.Toggle(new Rect(0,500,120,20), negBugSurprise[20], "Shell");
			if (negBugSurprise[20]) {
				GUI.Label(new Rect( 130, 500, 30, 20), "Prob");
				negBugSurpriseProb[20] = GUI.TextField(new Rect( 165, 500, 25, 20), negBugSurpriseProb[20], 3);
			}
            // Frog at index 21, y 525, is a single entry with probability only.
            negBugSurprise[21] = GUI.Toggle(new Rect(0,525,120,20), negBugSurprise[21], "Frog");
			if (negBugSurprise[21]) {
				GUI.Label(new Rect( 130, 525, 30, 20), "Prob");
				negBugSurpriseProb[21] = GUI.TextField(new Rect( 165, 525, 25, 20), negBugSurpriseProb[21], 3);
			}
            // The Lock group covers indices 22 to 29 at y 550 to 725, Normal then the seven
            // colours, and is the only negative group with a Count field, stored in a per-colour
            // Lock count string.
            negBugSurprise[22] = GUI.Toggle(new Rect(0,550,120,20), negBugSurprise[22], "Normal Lock");
			if (negBugSurprise[22]) {
				GUI.Label(new Rect( 130, 550, 30, 20), "Prob");
				negBugSurpriseProb[22] = GUI.TextField(new Rect( 165, 550, 25, 20), negBugSurpriseProb[22], 3);
				GUI.Label(new Rect( 205, 550, 40, 20), "Count");
				// Three-character raw count string, shown only while the Normal Lock toggle is on
				// and kept when it is off.
				normalLockCount = GUI.TextField(new Rect( 250, 550, 25, 20), normalLockCount, 3);
			}
            // Index 23 at y 575, paired with blueLockCount.
            negBugSurprise[23] = GUI.Toggle(new Rect(0,575,120,20), negBugSurprise[23], "Blue Lock");
			if (negBugSurprise[23]) {
				GUI.Label(new Rect( 130, 575, 30, 20), "Prob");
				negBugSurpriseProb[23] = GUI.TextField(new Rect( 165, 575, 25, 20), negBugSurpriseProb[23], 3);
				GUI.Label(new Rect( 205, 575, 40, 20), "Count");
				blueLockCount = GUI.TextField(new Rect( 250, 575, 25, 20), blueLockCount, 3);
			}
            // Index 24 at y 600, paired with orangeLockCount.
            negBugSurprise[24] = GUI.Toggle(new Rect(0,600,120,20), negBugSurprise[24], "Orange Lock");
			if (negBugSurprise[24]) {
				GUI.Label(new Rect( 130, 600, 30, 20), "Prob");
				negBugSurpriseProb[24] = GUI.TextField(new Rect( 165, 600, 25, 20), negBugSurpriseProb[24], 3);
				GUI.Label(new Rect( 205, 600, 40, 20), "Count");
				orangeLockCount = GUI.TextField(new Rect( 250, 600, 25, 20), orangeLockCount, 3);
			}
            // Index 25 at y 625, paired with purpleLockCount.
            negBugSurprise[25] = GUI.Toggle(new Rect(0,625,120,20), negBugSurprise[25], "Purple Lock");
			if (negBugSurprise[25]) {
				GUI.Label(new Rect( 130, 625, 30, 20), "Prob");
				negBugSurpriseProb[25] = GUI.TextField(new Rect( 165, 625, 25, 20), negBugSurpriseProb[25], 3);
				GUI.Label(new Rect( 205, 625, 40, 20), "Count");
				purpleLockCount = GUI.TextField(new Rect( 250, 625, 25, 20), purpleLockCount, 3);
			}
            // Index 26 at y 650, paired with yellowLockCount.
            negBugSurprise[26] = GUI.Toggle(new Rect(0,650,120,20), negBugSurprise[26], "Yellow Lock");
			if (negBugSurprise[26]) {
				GUI.Label(new Rect( 130, 650, 30, 20), "Prob");
				negBugSurpriseProb[26] = GUI.TextField(new Rect( 165, 650, 25, 20), negBugSurpriseProb[26], 3);
				GUI.Label(new Rect( 205, 650, 40, 20), "Count");
				yellowLockCount = GUI.TextField(new Rect( 250, 650, 25, 20), yellowLockCount, 3);
			}
            // Index 27 at y 675, paired with greenLockCount.
            negBugSurprise[27] = GUI.Toggle(new Rect(0,675,120,20), negBugSurprise[27], "Green Lock");
			if (negBugSurprise[27]) {
				GUI.Label(new Rect( 130, 675, 30, 20), "Prob");
				negBugSurpriseProb[27] = GUI.TextField(new Rect( 165, 675, 25, 20), negBugSurpriseProb[27], 3);
				GUI.Label(new Rect( 205, 675, 40, 20), "Count");
				greenLockCount = GUI.TextField(new Rect( 250, 675, 25, 20), greenLockCount, 3);
			}
            // Index 28 at y 700, paired with redLockCount.
            negBugSurprise[28] = GUI.Toggle(new Rect(0,700,120,20), negBugSurprise[28], "Red Lock");
			if (negBugSurprise[28]) {
				GUI.Label(new Rect( 130, 700, 30, 20), "Prob");
				negBugSurpriseProb[28] = GUI.TextField(new Rect( 165, 700, 25, 20), negBugSurpriseProb[28], 3);
				GUI.Label(new Rect( 205, 700, 40, 20), "Count");
				redLockCount = GUI.TextField(new Rect( 250, 700, 25, 20), redLockCount, 3);
			}
            // Index 29 at y 725, the last Lock row and the highest index this panel touches, so
            // the negative arrays need at least 30 entries.
            negBugSurprise[29] = GUI.Toggle(new Rect(0,725,120,20), negBugSurprise[29], "Pink Lock");
			if (negBugSurprise[29]) {
				GUI.Label(new Rect( 130, 725, 30, 20), "Prob");
				negBugSurpriseProb[29] = GUI.TextField(new Rect( 165, 725, 25, 20), negBugSurpriseProb[29], 3);
				GUI.Label(new Rect( 205, 725, 40, 20), "Count");
				pinkLockCount = GUI.TextField(new Rect( 250, 725, 25, 20), pinkLockCount, 3);
			}
			// Closes the negative scroll view; everything after this is drawn in window
			// coordinates again.
			GUI.EndScrollView();
		}
		// The bottom row at y 300 holds three move fields side by side, starting at x 2, 132 and
		// 262. These fields are always shown, whatever the panel toggles are set to.
		GUI.Label(new Rect(2, 300, 100, 20), "Pos Bug Move:");
                        // Move fields allow 2 characters, so at most two digits can be typed, and
                        // the text is stored unparsed in posBugMove.
                        posBugMove = GUI.TextField(new Rect(90, 300, 30, 20), posBugMove, 2);
		GUI.Label(new Rect(132, 300, 100, 20), "Neg Bug Move:");
                        // Same two-character limit for negBugMove.
                        negBugMove = GUI.TextField(new Rect(220, 300, 30, 20), negBugMove, 2);
		GUI.Label(new Rect(262, 300, 100, 20), "Spider Move:");
                        // Same two-character limit for spiderMove.
                        spiderMove = GUI.TextField(new Rect(350, 300, 30, 20), spiderMove, 2);
		// This toggle is drawn at (262,150) in window coordinates, inside the negative panel's
		// visible area of x 240 to 480 and y 22 to 152, so it shares that space with the panel's
		// last rows.
		SpiderFromTop = GUI.Toggle(new Rect(262,150,120,20), SpiderFromTop, "Spider From Top");
		if(SpiderFromTop){
			// The three spider-from-top fields appear only while SpiderFromTop is on, stacked at y
			// 175, 200 and 225, and their values are kept when it is off.
			GUI.Label(new Rect(262, 175, 100, 20), "Spider Count:");
							// Two-character raw string, so a count of up to 99 can be typed.
							topSpiderCounter = GUI.TextField(new Rect(360, 175, 30, 20), topSpiderCounter, 2);
			GUI.Label(new Rect(262, 200, 100, 20), "Spider Interval:");
							// Two-character raw string for the interval.
							topSpiderInterval = GUI.TextField(new Rect(360, 200, 30, 20), topSpiderInterval, 2);
			GUI.Label(new Rect(262, 225, 100, 20), "Spider Add Move:");
							// Two-character raw string for the added move value.
							topSpiderAddMove = GUI.TextField(new Rect(360, 225, 30, 20), topSpiderAddMove, 2);
		}
		// GUI.Button returns true only on the event in which the click is released, so this block
		// runs once per click and not on every pass.
		if( GUI.Button(new Rect(400, 300, 80, 20), "Menu") )
		{
			// Clears every screen flag except blockScreen, which is set to true, so after this
			// click blockScreen is the only one of these seven flags that is true, bugScreen
			// included.
			candyScreen = false;
			blockScreen = true;
			moveCandyScreen = false;
			stickScreen = false;
			bugScreen = false;
			objectiveScreen = false;
			personScreen = false;
			// Moves the scroll and container objects back to local origin, except candyScroll,
			// which is placed at x 10 instead of 0.
			blockScroll.transform.localPosition = new Vector3(0,0,0);
			// candyScroll is reset to (10,0,0), not to the origin like the objects around it.
			candyScroll.transform.localPosition = new Vector3(10,0,0);
			BlockContainer.transform.localPosition = new Vector3(0,0,0);
			CandyContainer.transform.localPosition = new Vector3(0,0,0);
			ExtraContainer.transform.localPosition = new Vector3(0,0,0);	
			// Sets layer to 256 alongside the block-screen state; the number is kept exactly as
			// written.
			layer = 256;
			// objectRoot is pointed back at objectRoot1 as part of the same reset.
			objectRoot = objectRoot1;
			// scrollLimit is set to 21 as part of returning to the block screen.
			scrollLimit = 21f;
			// SelectedObjectText is pointed back at SelectedObjectText1 as part of the same reset.
			SelectedObjectText = SelectedObjectText1;
			// idsTxt is the last object moved back to local origin; every field the reset changes
			// is assigned in this one block.
			idsTxt.transform.localPosition = new Vector3(0,0,0);
		}
	}

}
