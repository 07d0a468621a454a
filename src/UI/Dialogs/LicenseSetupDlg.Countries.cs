/*
 * Builds the country drop-down of the licence dialog from string-table lookups. The only member,
 * FillCountryList, works on the form's cbxCountry field: it empties the control, then appends
 * items one at a time in a fixed order, so an item's place in Items matches its place in this
 * code. Each item gets a Text and a Tag, both fetched with StringTable.GetString by integer key.
 * Across all entries the Tag key is the Text key minus five, and the Text keys rise strictly from
 * 6012 to 12458. The cbxCountry field must already hold a control before the method runs, since
 * every step goes through it.
 */
namespace EvroTra.UI.Dialogs
{
  using System.Windows.Forms;
  using DevComponents.Editors;
  using Annotations;

  public partial class LicenseSetupDlg : Form
  {
    /// <summary>
    /// Rebuilds cbxCountry from scratch on each call, so calling it again after a language switch
    /// or a reopen yields the same 238 entries rather than a doubled list. Every entry repeats the
    /// same four steps: create a ComboItem, set Text from one key, set Tag from a key five lower,
    /// and append it. Nothing is sorted or filtered, so the resulting index of each entry is fixed
    /// by this code: firstItem is index 0, secondItem 1, thirdItem 2, and comboItemN lands at index
    /// N + 2. The method returns nothing; its result is the state of cbxCountry.Items afterwards.
    /// </summary>
    void FillCountryList()
    {
      // Emptying the collection first is what keeps repeated calls from appending a second copy of
      // every entry; without it a second call would leave 476 items.
      this.cbxCountry.Items.Clear();
      // Clearing the edit text as well drops any text left from an earlier selection, because
      // removing the items does not by itself reset what the box shows.
      this.cbxCountry.Text = string.Empty;

      // Index 0. This block sets the pattern the rest follow: Text key 6012 and Tag key 6012 - 5 =
      // 6007.
      ComboItem firstItem = new ComboItem();
      // The Text string is what the user sees and picks in the drop-down.
      firstItem.Text = StringTable.GetString(6012);
      // Tag holds a second string per entry, typed as object on the item, so code that reads it
      // back must treat it as the string GetString returned.
      firstItem.Tag = StringTable.GetString(6007);
      // Add appends at the end, so the order of these blocks is the order shown; moving a block
      // changes every later index by one.
      this.cbxCountry.Items.Add(firstItem);

      // Index 1. Text key 6040 is 28 above 6012, and the Tag key 6035 again sits five below it.
      ComboItem secondItem = new ComboItem();
      secondItem.Text = StringTable.GetString(6040);
      secondItem.Tag = StringTable.GetString(6035);
      this.cbxCountry.Items.Add(secondItem);

      // Index 2. Text key 6060, Tag key 6055; from here on the names switch to comboItemN.
      ComboItem thirdItem = new ComboItem();
      thirdItem.Text = StringTable.GetString(6060);
      thirdItem.Tag = StringTable.GetString(6055);
      this.cbxCountry.Items.Add(thirdItem);

      // Index 3, the first numbered variable: comboItemN is always at index N + 2, so comboItem1
      // is 3 and comboItem235 is 237. The Text key 6080 is 20 above the previous one.
      ComboItem comboItem1 = new ComboItem();
      comboItem1.Text = StringTable.GetString(6080);
      comboItem1.Tag = StringTable.GetString(6075);
      this.cbxCountry.Items.Add(comboItem1);

      // Index 4. Text key 6114 rises by 34 from 6080; Tag key 6109 follows the minus-five rule.
      ComboItem comboItem2 = new ComboItem();
      comboItem2.Text = StringTable.GetString(6114);
      comboItem2.Tag = StringTable.GetString(6109);
      this.cbxCountry.Items.Add(comboItem2);

      ComboItem comboItem3 = new ComboItem();
      comboItem3.Text = StringTable.GetString(6134);
      comboItem3.Tag = StringTable.GetString(6129);
      this.cbxCountry.Items.Add(comboItem3);

      // Index 6. Text key 6152 is 18 above 6134; Tag key 6147.
      ComboItem comboItem4 = new ComboItem();
      comboItem4.Text = StringTable.GetString(6152);
      comboItem4.Tag = StringTable.GetString(6147);
      this.cbxCountry.Items.Add(comboItem4);

      ComboItem comboItem5 = new ComboItem();
      comboItem5.Text = StringTable.GetString(6174);
      comboItem5.Tag = StringTable.GetString(6169);
      this.cbxCountry.Items.Add(comboItem5);

      // Index 8. Text key 6200 is 26 above 6174; Tag key 6195.
      ComboItem comboItem6 = new ComboItem();
      comboItem6.Text = StringTable.GetString(6200);
      comboItem6.Tag = StringTable.GetString(6195);
      this.cbxCountry.Items.Add(comboItem6);

      ComboItem comboItem7 = new ComboItem();
      comboItem7.Text = StringTable.GetString(6244);
      comboItem7.Tag = StringTable.GetString(6239);
      this.cbxCountry.Items.Add(comboItem7);

      // Index 10. Text key 6268, up 24 from 6244; Tag key 6263.
      ComboItem comboItem8 = new ComboItem();
      comboItem8.Text = StringTable.GetString(6268);
      comboItem8.Tag = StringTable.GetString(6263);
      this.cbxCountry.Items.Add(comboItem8);

      ComboItem comboItem9 = new ComboItem();
      comboItem9.Text = StringTable.GetString(6288);
      comboItem9.Tag = StringTable.GetString(6283);
      this.cbxCountry.Items.Add(comboItem9);

      // Index 12. Text key 6304, 16 above 6288; Tag key 6299.
      ComboItem comboItem10 = new ComboItem();
      comboItem10.Text = StringTable.GetString(6304);
      comboItem10.Tag = StringTable.GetString(6299);
      this.cbxCountry.Items.Add(comboItem10);

      ComboItem comboItem11 = new ComboItem();
      comboItem11.Text = StringTable.GetString(6328);
      comboItem11.Tag = StringTable.GetString(6323);
      this.cbxCountry.Items.Add(comboItem11);

      // Index 14. Text key 6348, 20 above 6328; Tag key 6343.
      ComboItem comboItem12 = new ComboItem();
      comboItem12.Text = StringTable.GetString(6348);
      comboItem12.Tag = StringTable.GetString(6343);
      this.cbxCountry.Items.Add(comboItem12);

      ComboItem comboItem13 = new ComboItem();
      comboItem13.Text = StringTable.GetString(6374);
      comboItem13.Tag = StringTable.GetString(6369);
      this.cbxCountry.Items.Add(comboItem13);

      // Index 16. Text key 6394, 20 above 6374; Tag key 6389.
      ComboItem comboItem14 = new ComboItem();
      comboItem14.Text = StringTable.GetString(6394);
      comboItem14.Tag = StringTable.GetString(6389);
      this.cbxCountry.Items.Add(comboItem14);

      ComboItem comboItem15 = new ComboItem();
      comboItem15.Text = StringTable.GetString(6414);
      comboItem15.Tag = StringTable.GetString(6409);
      this.cbxCountry.Items.Add(comboItem15);

      // Index 18. Text key 6440, 26 above 6414; Tag key 6435.
      ComboItem comboItem16 = new ComboItem();
      comboItem16.Text = StringTable.GetString(6440);
      comboItem16.Tag = StringTable.GetString(6435);
      this.cbxCountry.Items.Add(comboItem16);

      ComboItem comboItem17 = new ComboItem();
      comboItem17.Text = StringTable.GetString(6462);
      comboItem17.Tag = StringTable.GetString(6457);
      this.cbxCountry.Items.Add(comboItem17);

      // Index 20. Text key 6482, 20 above 6462; Tag key 6477.
      ComboItem comboItem18 = new ComboItem();
      comboItem18.Text = StringTable.GetString(6482);
      comboItem18.Tag = StringTable.GetString(6477);
      this.cbxCountry.Items.Add(comboItem18);

      ComboItem comboItem19 = new ComboItem();
      comboItem19.Text = StringTable.GetString(6502);
      comboItem19.Tag = StringTable.GetString(6497);
      this.cbxCountry.Items.Add(comboItem19);

      // Index 22. Text key 6520, 18 above 6502; Tag key 6515.
      ComboItem comboItem20 = new ComboItem();
      comboItem20.Text = StringTable.GetString(6520);
      comboItem20.Tag = StringTable.GetString(6515);
      this.cbxCountry.Items.Add(comboItem20);

      ComboItem comboItem21 = new ComboItem();
      comboItem21.Text = StringTable.GetString(6536);
      comboItem21.Tag = StringTable.GetString(6531);
      this.cbxCountry.Items.Add(comboItem21);

      // Index 24. Text key 6556, 20 above 6536; Tag key 6551.
      ComboItem comboItem22 = new ComboItem();
      comboItem22.Text = StringTable.GetString(6556);
      comboItem22.Tag = StringTable.GetString(6551);
      this.cbxCountry.Items.Add(comboItem22);

      ComboItem comboItem23 = new ComboItem();
      comboItem23.Text = StringTable.GetString(6574);
      comboItem23.Tag = StringTable.GetString(6569);
      this.cbxCountry.Items.Add(comboItem23);

      // Index 26. Text key 6594, 20 above 6574; Tag key 6589.
      ComboItem comboItem24 = new ComboItem();
      comboItem24.Text = StringTable.GetString(6594);
      comboItem24.Tag = StringTable.GetString(6589);
      this.cbxCountry.Items.Add(comboItem24);

      ComboItem comboItem25 = new ComboItem();
      comboItem25.Text = StringTable.GetString(6644);
      comboItem25.Tag = StringTable.GetString(6639);
      this.cbxCountry.Items.Add(comboItem25);

      // Index 28. Text key 6666, 22 above 6644; Tag key 6661.
      ComboItem comboItem26 = new ComboItem();
      comboItem26.Text = StringTable.GetString(6666);
      comboItem26.Tag = StringTable.GetString(6661);
      this.cbxCountry.Items.Add(comboItem26);

      ComboItem comboItem27 = new ComboItem();
      comboItem27.Text = StringTable.GetString(6698);
      comboItem27.Tag = StringTable.GetString(6693);
      this.cbxCountry.Items.Add(comboItem27);

      // Index 30. Text key 6716, 18 above 6698; Tag key 6711.
      ComboItem comboItem28 = new ComboItem();
      comboItem28.Text = StringTable.GetString(6716);
      comboItem28.Tag = StringTable.GetString(6711);
      this.cbxCountry.Items.Add(comboItem28);

      ComboItem comboItem29 = new ComboItem();
      comboItem29.Text = StringTable.GetString(6782);
      comboItem29.Tag = StringTable.GetString(6777);
      this.cbxCountry.Items.Add(comboItem29);

      // Index 32. Text key 6822, 40 above 6782; Tag key 6817.
      ComboItem comboItem30 = new ComboItem();
      comboItem30.Text = StringTable.GetString(6822);
      comboItem30.Tag = StringTable.GetString(6817);
      this.cbxCountry.Items.Add(comboItem30);

      ComboItem comboItem31 = new ComboItem();
      comboItem31.Text = StringTable.GetString(6844);
      comboItem31.Tag = StringTable.GetString(6839);
      this.cbxCountry.Items.Add(comboItem31);

      // Index 34. Text key 6874, 30 above 6844; Tag key 6869.
      ComboItem comboItem32 = new ComboItem();
      comboItem32.Text = StringTable.GetString(6874);
      comboItem32.Tag = StringTable.GetString(6869);
      this.cbxCountry.Items.Add(comboItem32);

      ComboItem comboItem33 = new ComboItem();
      comboItem33.Text = StringTable.GetString(6894);
      comboItem33.Tag = StringTable.GetString(6889);
      this.cbxCountry.Items.Add(comboItem33);

      // Index 36. Text key 6916, 22 above 6894; Tag key 6911.
      ComboItem comboItem34 = new ComboItem();
      comboItem34.Text = StringTable.GetString(6916);
      comboItem34.Tag = StringTable.GetString(6911);
      this.cbxCountry.Items.Add(comboItem34);

      ComboItem comboItem35 = new ComboItem();
      comboItem35.Text = StringTable.GetString(6938);
      comboItem35.Tag = StringTable.GetString(6933);
      this.cbxCountry.Items.Add(comboItem35);

      // Index 38. Text key 6956, 18 above 6938; Tag key 6951.
      ComboItem comboItem36 = new ComboItem();
      comboItem36.Text = StringTable.GetString(6956);
      comboItem36.Tag = StringTable.GetString(6951);
      this.cbxCountry.Items.Add(comboItem36);

      ComboItem comboItem37 = new ComboItem();
      comboItem37.Text = StringTable.GetString(6982);
      comboItem37.Tag = StringTable.GetString(6977);
      this.cbxCountry.Items.Add(comboItem37);

      // Index 40. Text key 7016, 34 above 6982; Tag key 7011.
      ComboItem comboItem38 = new ComboItem();
      comboItem38.Text = StringTable.GetString(7016);
      comboItem38.Tag = StringTable.GetString(7011);
      this.cbxCountry.Items.Add(comboItem38);

      ComboItem comboItem39 = new ComboItem();
      comboItem39.Text = StringTable.GetString(7070);
      comboItem39.Tag = StringTable.GetString(7065);
      this.cbxCountry.Items.Add(comboItem39);

      // Index 42. Text key 7084 is only 14 above 7070, one of the smallest steps in the list; the
      // Tag key 7079 still falls between the two Text keys, so no key is read twice.
      ComboItem comboItem40 = new ComboItem();
      comboItem40.Text = StringTable.GetString(7084);
      comboItem40.Tag = StringTable.GetString(7079);
      this.cbxCountry.Items.Add(comboItem40);

      ComboItem comboItem41 = new ComboItem();
      comboItem41.Text = StringTable.GetString(7100);
      comboItem41.Tag = StringTable.GetString(7095);
      this.cbxCountry.Items.Add(comboItem41);

      // Index 44. Text key 7116, 16 above 7100; Tag key 7111.
      ComboItem comboItem42 = new ComboItem();
      comboItem42.Text = StringTable.GetString(7116);
      comboItem42.Tag = StringTable.GetString(7111);
      this.cbxCountry.Items.Add(comboItem42);

      ComboItem comboItem43 = new ComboItem();
      comboItem43.Text = StringTable.GetString(7154);
      comboItem43.Tag = StringTable.GetString(7149);
      this.cbxCountry.Items.Add(comboItem43);

      // Index 46. Text key 7206 jumps 52 from 7154; Tag key 7201. The spacing between entries
      // varies, so the keys cannot be derived from the index.
      ComboItem comboItem44 = new ComboItem();
      comboItem44.Text = StringTable.GetString(7206);
      comboItem44.Tag = StringTable.GetString(7201);
      this.cbxCountry.Items.Add(comboItem44);

      ComboItem comboItem45 = new ComboItem();
      comboItem45.Text = StringTable.GetString(7228);
      comboItem45.Tag = StringTable.GetString(7223);
      this.cbxCountry.Items.Add(comboItem45);

      // Index 48. Text key 7248, 20 above 7228; Tag key 7243.
      ComboItem comboItem46 = new ComboItem();
      comboItem46.Text = StringTable.GetString(7248);
      comboItem46.Tag = StringTable.GetString(7243);
      this.cbxCountry.Items.Add(comboItem46);

      ComboItem comboItem47 = new ComboItem();
      comboItem47.Text = StringTable.GetString(7264);
      comboItem47.Tag = StringTable.GetString(7259);
      this.cbxCountry.Items.Add(comboItem47);

      // Index 50. Text key 7294, 30 above 7264; Tag key 7289.
      ComboItem comboItem48 = new ComboItem();
      comboItem48.Text = StringTable.GetString(7294);
      comboItem48.Tag = StringTable.GetString(7289);
      this.cbxCountry.Items.Add(comboItem48);

      ComboItem comboItem49 = new ComboItem();
      comboItem49.Text = StringTable.GetString(7320);
      comboItem49.Tag = StringTable.GetString(7315);
      this.cbxCountry.Items.Add(comboItem49);

      // Index 52. Text key 7352, 32 above 7320; Tag key 7347.
      ComboItem comboItem50 = new ComboItem();
      comboItem50.Text = StringTable.GetString(7352);
      comboItem50.Tag = StringTable.GetString(7347);
      this.cbxCountry.Items.Add(comboItem50);

      ComboItem comboItem51 = new ComboItem();
      comboItem51.Text = StringTable.GetString(7418);
      comboItem51.Tag = StringTable.GetString(7413);
      this.cbxCountry.Items.Add(comboItem51);

      // Index 54. Text key 7432, 14 above 7418; Tag key 7427 lies between them.
      ComboItem comboItem52 = new ComboItem();
      comboItem52.Text = StringTable.GetString(7432);
      comboItem52.Tag = StringTable.GetString(7427);
      this.cbxCountry.Items.Add(comboItem52);

      ComboItem comboItem53 = new ComboItem();
      comboItem53.Text = StringTable.GetString(7450);
      comboItem53.Tag = StringTable.GetString(7445);
      this.cbxCountry.Items.Add(comboItem53);

      // Index 56. Text key 7484, 34 above 7450; Tag key 7479.
      ComboItem comboItem54 = new ComboItem();
      comboItem54.Text = StringTable.GetString(7484);
      comboItem54.Tag = StringTable.GetString(7479);
      this.cbxCountry.Items.Add(comboItem54);

      ComboItem comboItem55 = new ComboItem();
      comboItem55.Text = StringTable.GetString(7504);
      comboItem55.Tag = StringTable.GetString(7499);
      this.cbxCountry.Items.Add(comboItem55);

      // Index 58. Text key 7526, 22 above 7504; Tag key 7521.
      ComboItem comboItem56 = new ComboItem();
      comboItem56.Text = StringTable.GetString(7526);
      comboItem56.Tag = StringTable.GetString(7521);
      this.cbxCountry.Items.Add(comboItem56);

      ComboItem comboItem57 = new ComboItem();
      comboItem57.Text = StringTable.GetString(7548);
      comboItem57.Tag = StringTable.GetString(7543);
      this.cbxCountry.Items.Add(comboItem57);

      // Index 60. Text key 7590, 42 above 7548; Tag key 7585.
      ComboItem comboItem58 = new ComboItem();
      comboItem58.Text = StringTable.GetString(7590);
      comboItem58.Tag = StringTable.GetString(7585);
      this.cbxCountry.Items.Add(comboItem58);

      ComboItem comboItem59 = new ComboItem();
      comboItem59.Text = StringTable.GetString(7616);
      comboItem59.Tag = StringTable.GetString(7611);
      this.cbxCountry.Items.Add(comboItem59);

      // Index 62. Text key 7636, 20 above 7616; Tag key 7631.
      ComboItem comboItem60 = new ComboItem();
      comboItem60.Text = StringTable.GetString(7636);
      comboItem60.Tag = StringTable.GetString(7631);
      this.cbxCountry.Items.Add(comboItem60);

      ComboItem comboItem61 = new ComboItem();
      comboItem61.Text = StringTable.GetString(7652);
      comboItem61.Tag = StringTable.GetString(7647);
      this.cbxCountry.Items.Add(comboItem61);

      // Index 64. Text key 7680, 28 above 7652; Tag key 7675.
      ComboItem comboItem62 = new ComboItem();
      comboItem62.Text = StringTable.GetString(7680);
      comboItem62.Tag = StringTable.GetString(7675);
      this.cbxCountry.Items.Add(comboItem62);

      ComboItem comboItem63 = new ComboItem();
      comboItem63.Text = StringTable.GetString(7720);
      comboItem63.Tag = StringTable.GetString(7715);
      this.cbxCountry.Items.Add(comboItem63);

      // Index 66. Text key 7740, 20 above 7720; Tag key 7735.
      ComboItem comboItem64 = new ComboItem();
      comboItem64.Text = StringTable.GetString(7740);
      comboItem64.Tag = StringTable.GetString(7735);
      this.cbxCountry.Items.Add(comboItem64);

      ComboItem comboItem65 = new ComboItem();
      comboItem65.Text = StringTable.GetString(7760);
      comboItem65.Tag = StringTable.GetString(7755);
      this.cbxCountry.Items.Add(comboItem65);

      // Index 68. Text key 7782, 22 above 7760; Tag key 7777.
      ComboItem comboItem66 = new ComboItem();
      comboItem66.Text = StringTable.GetString(7782);
      comboItem66.Tag = StringTable.GetString(7777);
      this.cbxCountry.Items.Add(comboItem66);

      ComboItem comboItem67 = new ComboItem();
      comboItem67.Text = StringTable.GetString(7842);
      comboItem67.Tag = StringTable.GetString(7837);
      this.cbxCountry.Items.Add(comboItem67);

      // Index 70. Text key 7874, 32 above 7842; Tag key 7869.
      ComboItem comboItem68 = new ComboItem();
      comboItem68.Text = StringTable.GetString(7874);
      comboItem68.Tag = StringTable.GetString(7869);
      this.cbxCountry.Items.Add(comboItem68);

      ComboItem comboItem69 = new ComboItem();
      comboItem69.Text = StringTable.GetString(7888);
      comboItem69.Tag = StringTable.GetString(7883);
      this.cbxCountry.Items.Add(comboItem69);

      // Index 72. Text key 7908, 20 above 7888; Tag key 7903.
      ComboItem comboItem70 = new ComboItem();
      comboItem70.Text = StringTable.GetString(7908);
      comboItem70.Tag = StringTable.GetString(7903);
      this.cbxCountry.Items.Add(comboItem70);

      ComboItem comboItem71 = new ComboItem();
      comboItem71.Text = StringTable.GetString(7926);
      comboItem71.Tag = StringTable.GetString(7921);
      this.cbxCountry.Items.Add(comboItem71);

      // Index 74. Text key 7958, 32 above 7926; Tag key 7953.
      ComboItem comboItem72 = new ComboItem();
      comboItem72.Text = StringTable.GetString(7958);
      comboItem72.Tag = StringTable.GetString(7953);
      this.cbxCountry.Items.Add(comboItem72);

      ComboItem comboItem73 = new ComboItem();
      comboItem73.Text = StringTable.GetString(7996);
      comboItem73.Tag = StringTable.GetString(7991);
      this.cbxCountry.Items.Add(comboItem73);

      // Index 76. Text key 8056, 60 above 7996; Tag key 8051.
      ComboItem comboItem74 = new ComboItem();
      comboItem74.Text = StringTable.GetString(8056);
      comboItem74.Tag = StringTable.GetString(8051);
      this.cbxCountry.Items.Add(comboItem74);

      ComboItem comboItem75 = new ComboItem();
      comboItem75.Text = StringTable.GetString(8072);
      comboItem75.Tag = StringTable.GetString(8067);
      this.cbxCountry.Items.Add(comboItem75);

      // Index 78. Text key 8090, 18 above 8072; Tag key 8085.
      ComboItem comboItem76 = new ComboItem();
      comboItem76.Text = StringTable.GetString(8090);
      comboItem76.Tag = StringTable.GetString(8085);
      this.cbxCountry.Items.Add(comboItem76);

      ComboItem comboItem77 = new ComboItem();
      comboItem77.Text = StringTable.GetString(8110);
      comboItem77.Tag = StringTable.GetString(8105);
      this.cbxCountry.Items.Add(comboItem77);

      // Index 80. Text key 8130, 20 above 8110; Tag key 8125.
      ComboItem comboItem78 = new ComboItem();
      comboItem78.Text = StringTable.GetString(8130);
      comboItem78.Tag = StringTable.GetString(8125);
      this.cbxCountry.Items.Add(comboItem78);

      ComboItem comboItem79 = new ComboItem();
      comboItem79.Text = StringTable.GetString(8146);
      comboItem79.Tag = StringTable.GetString(8141);
      this.cbxCountry.Items.Add(comboItem79);

      // Index 82. Text key 8170, 24 above 8146; Tag key 8165.
      ComboItem comboItem80 = new ComboItem();
      comboItem80.Text = StringTable.GetString(8170);
      comboItem80.Tag = StringTable.GetString(8165);
      this.cbxCountry.Items.Add(comboItem80);

      ComboItem comboItem81 = new ComboItem();
      comboItem81.Text = StringTable.GetString(8188);
      comboItem81.Tag = StringTable.GetString(8183);
      this.cbxCountry.Items.Add(comboItem81);

      // Index 84. Text key 8212, 24 above 8188; Tag key 8207.
      ComboItem comboItem82 = new ComboItem();
      comboItem82.Text = StringTable.GetString(8212);
      comboItem82.Tag = StringTable.GetString(8207);
      this.cbxCountry.Items.Add(comboItem82);

      ComboItem comboItem83 = new ComboItem();
      comboItem83.Text = StringTable.GetString(8232);
      comboItem83.Tag = StringTable.GetString(8227);
      this.cbxCountry.Items.Add(comboItem83);

      // Index 86. Text key 8258, 26 above 8232; Tag key 8253.
      ComboItem comboItem84 = new ComboItem();
      comboItem84.Text = StringTable.GetString(8258);
      comboItem84.Tag = StringTable.GetString(8253);
      this.cbxCountry.Items.Add(comboItem84);

      ComboItem comboItem85 = new ComboItem();
      comboItem85.Text = StringTable.GetString(8272);
      comboItem85.Tag = StringTable.GetString(8267);
      this.cbxCountry.Items.Add(comboItem85);

      // Index 88. Text key 8296, 24 above 8272; Tag key 8291.
      ComboItem comboItem86 = new ComboItem();
      comboItem86.Text = StringTable.GetString(8296);
      comboItem86.Tag = StringTable.GetString(8291);
      this.cbxCountry.Items.Add(comboItem86);

      ComboItem comboItem87 = new ComboItem();
      comboItem87.Text = StringTable.GetString(8314);
      comboItem87.Tag = StringTable.GetString(8309);
      this.cbxCountry.Items.Add(comboItem87);

      // Index 90. Text key 8346, 32 above 8314; Tag key 8341.
      ComboItem comboItem88 = new ComboItem();
      comboItem88.Text = StringTable.GetString(8346);
      comboItem88.Tag = StringTable.GetString(8341);
      this.cbxCountry.Items.Add(comboItem88);

      ComboItem comboItem89 = new ComboItem();
      comboItem89.Text = StringTable.GetString(8364);
      comboItem89.Tag = StringTable.GetString(8359);
      this.cbxCountry.Items.Add(comboItem89);

      // Index 92. Text key 8380, 16 above 8364; Tag key 8375.
      ComboItem comboItem90 = new ComboItem();
      comboItem90.Text = StringTable.GetString(8380);
      comboItem90.Tag = StringTable.GetString(8375);
      this.cbxCountry.Items.Add(comboItem90);

      ComboItem comboItem91 = new ComboItem();
      comboItem91.Text = StringTable.GetString(8440);
      comboItem91.Tag = StringTable.GetString(8435);
      this.cbxCountry.Items.Add(comboItem91);

      // Index 94. Text key 8504, 64 above 8440; Tag key 8499.
      ComboItem comboItem92 = new ComboItem();
      comboItem92.Text = StringTable.GetString(8504);
      comboItem92.Tag = StringTable.GetString(8499);
      this.cbxCountry.Items.Add(comboItem92);

      ComboItem comboItem93 = new ComboItem();
      comboItem93.Text = StringTable.GetString(8526);
      comboItem93.Tag = StringTable.GetString(8521);
      this.cbxCountry.Items.Add(comboItem93);

      // Index 96. Text key 8550, 24 above 8526; Tag key 8545.
      ComboItem comboItem94 = new ComboItem();
      comboItem94.Text = StringTable.GetString(8550);
      comboItem94.Tag = StringTable.GetString(8545);
      this.cbxCountry.Items.Add(comboItem94);

      ComboItem comboItem95 = new ComboItem();
      comboItem95.Text = StringTable.GetString(8570);
      comboItem95.Tag = StringTable.GetString(8565);
      this.cbxCountry.Items.Add(comboItem95);

      // Index 98. Text key 8592, 22 above 8570; Tag key 8587.
      ComboItem comboItem96 = new ComboItem();
      comboItem96.Text = StringTable.GetString(8592);
      comboItem96.Tag = StringTable.GetString(8587);
      this.cbxCountry.Items.Add(comboItem96);

      ComboItem comboItem97 = new ComboItem();
      comboItem97.Text = StringTable.GetString(8608);
      comboItem97.Tag = StringTable.GetString(8603);
      this.cbxCountry.Items.Add(comboItem97);

      // Index 100. Text key 8632, 24 above 8608; Tag key 8627.
      ComboItem comboItem98 = new ComboItem();
      comboItem98.Text = StringTable.GetString(8632);
      comboItem98.Tag = StringTable.GetString(8627);
      this.cbxCountry.Items.Add(comboItem98);

      ComboItem comboItem99 = new ComboItem();
      comboItem99.Text = StringTable.GetString(8690);
      comboItem99.Tag = StringTable.GetString(8685);
      this.cbxCountry.Items.Add(comboItem99);

      // Index 102. Text key 8704, 14 above 8690; Tag key 8699 sits between them.
      ComboItem comboItem100 = new ComboItem();
      comboItem100.Text = StringTable.GetString(8704);
      comboItem100.Tag = StringTable.GetString(8699);
      this.cbxCountry.Items.Add(comboItem100);

      ComboItem comboItem101 = new ComboItem();
      comboItem101.Text = StringTable.GetString(8724);
      comboItem101.Tag = StringTable.GetString(8719);
      this.cbxCountry.Items.Add(comboItem101);

      // Index 104. Text key 8742, 18 above 8724; Tag key 8737.
      ComboItem comboItem102 = new ComboItem();
      comboItem102.Text = StringTable.GetString(8742);
      comboItem102.Tag = StringTable.GetString(8737);
      this.cbxCountry.Items.Add(comboItem102);

      ComboItem comboItem103 = new ComboItem();
      comboItem103.Text = StringTable.GetString(8758);
      comboItem103.Tag = StringTable.GetString(8753);
      this.cbxCountry.Items.Add(comboItem103);

      // Index 106. Text key 8778, 20 above 8758; Tag key 8773.
      ComboItem comboItem104 = new ComboItem();
      comboItem104.Text = StringTable.GetString(8778);
      comboItem104.Tag = StringTable.GetString(8773);
      this.cbxCountry.Items.Add(comboItem104);

      ComboItem comboItem105 = new ComboItem();
      comboItem105.Text = StringTable.GetString(8794);
      comboItem105.Tag = StringTable.GetString(8789);
      this.cbxCountry.Items.Add(comboItem105);

      // Index 108. Text key 8812, 18 above 8794; Tag key 8807.
      ComboItem comboItem106 = new ComboItem();
      comboItem106.Text = StringTable.GetString(8812);
      comboItem106.Tag = StringTable.GetString(8807);
      this.cbxCountry.Items.Add(comboItem106);

      ComboItem comboItem107 = new ComboItem();
      comboItem107.Text = StringTable.GetString(8838);
      comboItem107.Tag = StringTable.GetString(8833);
      this.cbxCountry.Items.Add(comboItem107);

      // Index 110. Text key 8854, 16 above 8838; Tag key 8849.
      ComboItem comboItem108 = new ComboItem();
      comboItem108.Text = StringTable.GetString(8854);
      comboItem108.Tag = StringTable.GetString(8849);
      this.cbxCountry.Items.Add(comboItem108);

      ComboItem comboItem109 = new ComboItem();
      comboItem109.Text = StringTable.GetString(8876);
      comboItem109.Tag = StringTable.GetString(8871);
      this.cbxCountry.Items.Add(comboItem109);

      // Index 112. Text key 8938, 62 above 8876; Tag key 8933.
      ComboItem comboItem110 = new ComboItem();
      comboItem110.Text = StringTable.GetString(8938);
      comboItem110.Tag = StringTable.GetString(8933);
      this.cbxCountry.Items.Add(comboItem110);

      ComboItem comboItem111 = new ComboItem();
      comboItem111.Text = StringTable.GetString(8980);
      comboItem111.Tag = StringTable.GetString(8975);
      this.cbxCountry.Items.Add(comboItem111);

      // Index 114. Text key 8998, 18 above 8980; Tag key 8993.
      ComboItem comboItem112 = new ComboItem();
      comboItem112.Text = StringTable.GetString(8998);
      comboItem112.Tag = StringTable.GetString(8993);
      this.cbxCountry.Items.Add(comboItem112);

      ComboItem comboItem113 = new ComboItem();
      comboItem113.Text = StringTable.GetString(9024);
      comboItem113.Tag = StringTable.GetString(9019);
      this.cbxCountry.Items.Add(comboItem113);

      // Index 116. Text key 9080, 56 above 9024; Tag key 9075.
      ComboItem comboItem114 = new ComboItem();
      comboItem114.Text = StringTable.GetString(9080);
      comboItem114.Tag = StringTable.GetString(9075);
      this.cbxCountry.Items.Add(comboItem114);

      ComboItem comboItem115 = new ComboItem();
      comboItem115.Text = StringTable.GetString(9098);
      comboItem115.Tag = StringTable.GetString(9093);
      this.cbxCountry.Items.Add(comboItem115);

      // Index 118. Text key 9118, 20 above 9098; Tag key 9113. This is the midpoint: 119 items are
      // in the list once it is added.
      ComboItem comboItem116 = new ComboItem();
      comboItem116.Text = StringTable.GetString(9118);
      comboItem116.Tag = StringTable.GetString(9113);
      this.cbxCountry.Items.Add(comboItem116);

      ComboItem comboItem117 = new ComboItem();
      comboItem117.Text = StringTable.GetString(9138);
      comboItem117.Tag = StringTable.GetString(9133);
      this.cbxCountry.Items.Add(comboItem117);

      // Index 120. Text key 9158, 20 above 9138; Tag key 9153.
      ComboItem comboItem118 = new ComboItem();
      comboItem118.Text = StringTable.GetString(9158);
      comboItem118.Tag = StringTable.GetString(9153);
      this.cbxCountry.Items.Add(comboItem118);

      ComboItem comboItem119 = new ComboItem();
      comboItem119.Text = StringTable.GetString(9208);
      comboItem119.Tag = StringTable.GetString(9203);
      this.cbxCountry.Items.Add(comboItem119);

      // Index 122. Text key 9240, 32 above 9208; Tag key 9235.
      ComboItem comboItem120 = new ComboItem();
      comboItem120.Text = StringTable.GetString(9240);
      comboItem120.Tag = StringTable.GetString(9235);
      this.cbxCountry.Items.Add(comboItem120);

      ComboItem comboItem121 = new ComboItem();
      comboItem121.Text = StringTable.GetString(9264);
      comboItem121.Tag = StringTable.GetString(9259);
      this.cbxCountry.Items.Add(comboItem121);

      // Index 124. Text key 9290, 26 above 9264; Tag key 9285.
      ComboItem comboItem122 = new ComboItem();
      comboItem122.Text = StringTable.GetString(9290);
      comboItem122.Tag = StringTable.GetString(9285);
      this.cbxCountry.Items.Add(comboItem122);

      ComboItem comboItem123 = new ComboItem();
      comboItem123.Text = StringTable.GetString(9306);
      comboItem123.Tag = StringTable.GetString(9301);
      this.cbxCountry.Items.Add(comboItem123);

      // Index 126. Text key 9330, 24 above 9306; Tag key 9325.
      ComboItem comboItem124 = new ComboItem();
      comboItem124.Text = StringTable.GetString(9330);
      comboItem124.Tag = StringTable.GetString(9325);
      this.cbxCountry.Items.Add(comboItem124);

      ComboItem comboItem125 = new ComboItem();
      comboItem125.Text = StringTable.GetString(9356);
      comboItem125.Tag = StringTable.GetString(9351);
      this.cbxCountry.Items.Add(comboItem125);

      // Index 128. Text key 9374, 18 above 9356; Tag key 9369.
      ComboItem comboItem126 = new ComboItem();
      comboItem126.Text = StringTable.GetString(9374);
      comboItem126.Tag = StringTable.GetString(9369);
      this.cbxCountry.Items.Add(comboItem126);

      ComboItem comboItem127 = new ComboItem();
      comboItem127.Text = StringTable.GetString(9396);
      comboItem127.Tag = StringTable.GetString(9391);
      this.cbxCountry.Items.Add(comboItem127);

      // Index 130. Text key 9418, 22 above 9396; Tag key 9413.
      ComboItem comboItem128 = new ComboItem();
      comboItem128.Text = StringTable.GetString(9418);
      comboItem128.Tag = StringTable.GetString(9413);
      this.cbxCountry.Items.Add(comboItem128);

      ComboItem comboItem129 = new ComboItem();
      comboItem129.Text = StringTable.GetString(9432);
      comboItem129.Tag = StringTable.GetString(9427);
      this.cbxCountry.Items.Add(comboItem129);

      // Index 132. Text key 9448, 16 above 9432; Tag key 9443.
      ComboItem comboItem130 = new ComboItem();
      comboItem130.Text = StringTable.GetString(9448);
      comboItem130.Tag = StringTable.GetString(9443);
      this.cbxCountry.Items.Add(comboItem130);

      ComboItem comboItem131 = new ComboItem();
      comboItem131.Text = StringTable.GetString(9486);
      comboItem131.Tag = StringTable.GetString(9481);
      this.cbxCountry.Items.Add(comboItem131);

      // Index 134. Text key 9512, 26 above 9486; Tag key 9507.
      ComboItem comboItem132 = new ComboItem();
      comboItem132.Text = StringTable.GetString(9512);
      comboItem132.Tag = StringTable.GetString(9507);
      this.cbxCountry.Items.Add(comboItem132);

      ComboItem comboItem133 = new ComboItem();
      comboItem133.Text = StringTable.GetString(9538);
      comboItem133.Tag = StringTable.GetString(9533);
      this.cbxCountry.Items.Add(comboItem133);

      // Index 136. Text key 9562, 24 above 9538; Tag key 9557.
      ComboItem comboItem134 = new ComboItem();
      comboItem134.Text = StringTable.GetString(9562);
      comboItem134.Tag = StringTable.GetString(9557);
      this.cbxCountry.Items.Add(comboItem134);

      ComboItem comboItem135 = new ComboItem();
      comboItem135.Text = StringTable.GetString(9582);
      comboItem135.Tag = StringTable.GetString(9577);
      this.cbxCountry.Items.Add(comboItem135);

      // Index 138. Text key 9600, 18 above 9582; Tag key 9595.
      ComboItem comboItem136 = new ComboItem();
      comboItem136.Text = StringTable.GetString(9600);
      comboItem136.Tag = StringTable.GetString(9595);
      this.cbxCountry.Items.Add(comboItem136);

      ComboItem comboItem137 = new ComboItem();
      comboItem137.Text = StringTable.GetString(9662);
      comboItem137.Tag = StringTable.GetString(9657);
      this.cbxCountry.Items.Add(comboItem137);

      // Index 140. Text key 9708, 46 above 9662; Tag key 9703.
      ComboItem comboItem138 = new ComboItem();
      comboItem138.Text = StringTable.GetString(9708);
      comboItem138.Tag = StringTable.GetString(9703);
      this.cbxCountry.Items.Add(comboItem138);

      ComboItem comboItem139 = new ComboItem();
      comboItem139.Text = StringTable.GetString(9726);
      comboItem139.Tag = StringTable.GetString(9721);
      this.cbxCountry.Items.Add(comboItem139);

      // Index 142. Text key 9748, 22 above 9726; Tag key 9743.
      ComboItem comboItem140 = new ComboItem();
      comboItem140.Text = StringTable.GetString(9748);
      comboItem140.Tag = StringTable.GetString(9743);
      this.cbxCountry.Items.Add(comboItem140);

      ComboItem comboItem141 = new ComboItem();
      comboItem141.Text = StringTable.GetString(9774);
      comboItem141.Tag = StringTable.GetString(9769);
      this.cbxCountry.Items.Add(comboItem141);

      // Index 144. Text key 9794, 20 above 9774; Tag key 9789.
      ComboItem comboItem142 = new ComboItem();
      comboItem142.Text = StringTable.GetString(9794);
      comboItem142.Tag = StringTable.GetString(9789);
      this.cbxCountry.Items.Add(comboItem142);

      ComboItem comboItem143 = new ComboItem();
      comboItem143.Text = StringTable.GetString(9820);
      comboItem143.Tag = StringTable.GetString(9815);
      this.cbxCountry.Items.Add(comboItem143);

      // Index 146. Text key 9840, 20 above 9820; Tag key 9835.
      ComboItem comboItem144 = new ComboItem();
      comboItem144.Text = StringTable.GetString(9840);
      comboItem144.Tag = StringTable.GetString(9835);
      this.cbxCountry.Items.Add(comboItem144);

      ComboItem comboItem145 = new ComboItem();
      comboItem145.Text = StringTable.GetString(9860);
      comboItem145.Tag = StringTable.GetString(9855);
      this.cbxCountry.Items.Add(comboItem145);

      // Index 148. Text key 9876, 16 above 9860; Tag key 9871.
      ComboItem comboItem146 = new ComboItem();
      comboItem146.Text = StringTable.GetString(9876);
      comboItem146.Tag = StringTable.GetString(9871);
      this.cbxCountry.Items.Add(comboItem146);

      ComboItem comboItem147 = new ComboItem();
      comboItem147.Text = StringTable.GetString(9892);
      comboItem147.Tag = StringTable.GetString(9887);
      this.cbxCountry.Items.Add(comboItem147);

      // Index 150. Text key 9920, 28 above 9892; Tag key 9915.
      ComboItem comboItem148 = new ComboItem();
      comboItem148.Text = StringTable.GetString(9920);
      comboItem148.Tag = StringTable.GetString(9915);
      this.cbxCountry.Items.Add(comboItem148);

      ComboItem comboItem149 = new ComboItem();
      comboItem149.Text = StringTable.GetString(9968);
      comboItem149.Tag = StringTable.GetString(9963);
      this.cbxCountry.Items.Add(comboItem149);

      // Index 152. Text key 10000 is 32 above 9968, while its Tag key is 10000 - 5 = 9995, so this
      // pair straddles the change from four-digit to five-digit keys.
      ComboItem comboItem150 = new ComboItem();
      comboItem150.Text = StringTable.GetString(10000);
      comboItem150.Tag = StringTable.GetString(9995);
      this.cbxCountry.Items.Add(comboItem150);

      ComboItem comboItem151 = new ComboItem();
      comboItem151.Text = StringTable.GetString(10028);
      comboItem151.Tag = StringTable.GetString(10023);
      this.cbxCountry.Items.Add(comboItem151);

      // Index 154. Text key 10052, 24 above 10028; Tag key 10047.
      ComboItem comboItem152 = new ComboItem();
      comboItem152.Text = StringTable.GetString(10052);
      comboItem152.Tag = StringTable.GetString(10047);
      this.cbxCountry.Items.Add(comboItem152);

      ComboItem comboItem153 = new ComboItem();
      comboItem153.Text = StringTable.GetString(10068);
      comboItem153.Tag = StringTable.GetString(10063);
      this.cbxCountry.Items.Add(comboItem153);

      // Index 156. Text key 10088, 20 above 10068; Tag key 10083.
      ComboItem comboItem154 = new ComboItem();
      comboItem154.Text = StringTable.GetString(10088);
      comboItem154.Tag = StringTable.GetString(10083);
      this.cbxCountry.Items.Add(comboItem154);

      ComboItem comboItem155 = new ComboItem();
      comboItem155.Text = StringTable.GetString(10102);
      comboItem155.Tag = StringTable.GetString(10097);
      this.cbxCountry.Items.Add(comboItem155);

      // Index 158. Text key 10136, 34 above 10102; Tag key 10131.
      ComboItem comboItem156 = new ComboItem();
      comboItem156.Text = StringTable.GetString(10136);
      comboItem156.Tag = StringTable.GetString(10131);
      this.cbxCountry.Items.Add(comboItem156);

      ComboItem comboItem157 = new ComboItem();
      comboItem157.Text = StringTable.GetString(10190);
      comboItem157.Tag = StringTable.GetString(10185);
      this.cbxCountry.Items.Add(comboItem157);

      // Index 160. Text key 10208, 18 above 10190; Tag key 10203.
      ComboItem comboItem158 = new ComboItem();
      comboItem158.Text = StringTable.GetString(10208);
      comboItem158.Tag = StringTable.GetString(10203);
      this.cbxCountry.Items.Add(comboItem158);

      ComboItem comboItem159 = new ComboItem();
      comboItem159.Text = StringTable.GetString(10222);
      comboItem159.Tag = StringTable.GetString(10217);
      this.cbxCountry.Items.Add(comboItem159);

      // Index 162. Text key 10244, 22 above 10222; Tag key 10239.
      ComboItem comboItem160 = new ComboItem();
      comboItem160.Text = StringTable.GetString(10244);
      comboItem160.Tag = StringTable.GetString(10239);
      this.cbxCountry.Items.Add(comboItem160);

      ComboItem comboItem161 = new ComboItem();
      comboItem161.Text = StringTable.GetString(10260);
      comboItem161.Tag = StringTable.GetString(10255);
      this.cbxCountry.Items.Add(comboItem161);

      // Index 164. Text key 10278, 18 above 10260; Tag key 10273.
      ComboItem comboItem162 = new ComboItem();
      comboItem162.Text = StringTable.GetString(10278);
      comboItem162.Tag = StringTable.GetString(10273);
      this.cbxCountry.Items.Add(comboItem162);

      ComboItem comboItem163 = new ComboItem();
      comboItem163.Text = StringTable.GetString(10316);
      comboItem163.Tag = StringTable.GetString(10311);
      this.cbxCountry.Items.Add(comboItem163);

      // Index 166. Text key 10338, 22 above 10316; Tag key 10333.
      ComboItem comboItem164 = new ComboItem();
      comboItem164.Text = StringTable.GetString(10338);
      comboItem164.Tag = StringTable.GetString(10333);
      this.cbxCountry.Items.Add(comboItem164);

      ComboItem comboItem165 = new ComboItem();
      comboItem165.Text = StringTable.GetString(10352);
      comboItem165.Tag = StringTable.GetString(10347);
      this.cbxCountry.Items.Add(comboItem165);

      // Index 168. Text key 10380, 28 above 10352; Tag key 10375.
      ComboItem comboItem166 = new ComboItem();
      comboItem166.Text = StringTable.GetString(10380);
      comboItem166.Tag = StringTable.GetString(10375);
      this.cbxCountry.Items.Add(comboItem166);

      ComboItem comboItem167 = new ComboItem();
      comboItem167.Text = StringTable.GetString(10402);
      comboItem167.Tag = StringTable.GetString(10397);
      this.cbxCountry.Items.Add(comboItem167);

      // Index 170. Text key 10420, 18 above 10402; Tag key 10415.
      ComboItem comboItem168 = new ComboItem();
      comboItem168.Text = StringTable.GetString(10420);
      comboItem168.Tag = StringTable.GetString(10415);
      this.cbxCountry.Items.Add(comboItem168);

      ComboItem comboItem169 = new ComboItem();
      comboItem169.Text = StringTable.GetString(10442);
      comboItem169.Tag = StringTable.GetString(10437);
      this.cbxCountry.Items.Add(comboItem169);

      // Index 172. Text key 10470, 28 above 10442; Tag key 10465.
      ComboItem comboItem170 = new ComboItem();
      comboItem170.Text = StringTable.GetString(10470);
      comboItem170.Tag = StringTable.GetString(10465);
      this.cbxCountry.Items.Add(comboItem170);

      ComboItem comboItem171 = new ComboItem();
      comboItem171.Text = StringTable.GetString(10486);
      comboItem171.Tag = StringTable.GetString(10481);
      this.cbxCountry.Items.Add(comboItem171);

      // Index 174. Text key 10506, 20 above 10486; Tag key 10501.
      ComboItem comboItem172 = new ComboItem();
      comboItem172.Text = StringTable.GetString(10506);
      comboItem172.Tag = StringTable.GetString(10501);
      this.cbxCountry.Items.Add(comboItem172);

      ComboItem comboItem173 = new ComboItem();
      comboItem173.Text = StringTable.GetString(10526);
      comboItem173.Tag = StringTable.GetString(10521);
      this.cbxCountry.Items.Add(comboItem173);

      // Index 176. Text key 10568, 42 above 10526; Tag key 10563.
      ComboItem comboItem174 = new ComboItem();
      comboItem174.Text = StringTable.GetString(10568);
      comboItem174.Tag = StringTable.GetString(10563);
      this.cbxCountry.Items.Add(comboItem174);

      ComboItem comboItem175 = new ComboItem();
      comboItem175.Text = StringTable.GetString(10586);
      comboItem175.Tag = StringTable.GetString(10581);
      this.cbxCountry.Items.Add(comboItem175);

      // Index 178. Text key 10636, 50 above 10586; Tag key 10631.
      ComboItem comboItem176 = new ComboItem();
      comboItem176.Text = StringTable.GetString(10636);
      comboItem176.Tag = StringTable.GetString(10631);
      this.cbxCountry.Items.Add(comboItem176);

      ComboItem comboItem177 = new ComboItem();
      comboItem177.Text = StringTable.GetString(10664);
      comboItem177.Tag = StringTable.GetString(10659);
      this.cbxCountry.Items.Add(comboItem177);

      // Index 180. Text key 10728, 64 above 10664; Tag key 10723.
      ComboItem comboItem178 = new ComboItem();
      comboItem178.Text = StringTable.GetString(10728);
      comboItem178.Tag = StringTable.GetString(10723);
      this.cbxCountry.Items.Add(comboItem178);

      ComboItem comboItem179 = new ComboItem();
      comboItem179.Text = StringTable.GetString(10744);
      comboItem179.Tag = StringTable.GetString(10739);
      this.cbxCountry.Items.Add(comboItem179);

      // Index 182. Text key 10770, 26 above 10744; Tag key 10765.
      ComboItem comboItem180 = new ComboItem();
      comboItem180.Text = StringTable.GetString(10770);
      comboItem180.Tag = StringTable.GetString(10765);
      this.cbxCountry.Items.Add(comboItem180);

      ComboItem comboItem181 = new ComboItem();
      comboItem181.Text = StringTable.GetString(10818);
      comboItem181.Tag = StringTable.GetString(10813);
      this.cbxCountry.Items.Add(comboItem181);

      // Index 184. Text key 10848, 30 above 10818; Tag key 10843.
      ComboItem comboItem182 = new ComboItem();
      comboItem182.Text = StringTable.GetString(10848);
      comboItem182.Tag = StringTable.GetString(10843);
      this.cbxCountry.Items.Add(comboItem182);

      ComboItem comboItem183 = new ComboItem();
      comboItem183.Text = StringTable.GetString(10868);
      comboItem183.Tag = StringTable.GetString(10863);
      this.cbxCountry.Items.Add(comboItem183);

      // Index 186. Text key 10894, 26 above 10868; Tag key 10889.
      ComboItem comboItem184 = new ComboItem();
      comboItem184.Text = StringTable.GetString(10894);
      comboItem184.Tag = StringTable.GetString(10889);
      this.cbxCountry.Items.Add(comboItem184);

      ComboItem comboItem185 = new ComboItem();
      comboItem185.Text = StringTable.GetString(10924);
      comboItem185.Tag = StringTable.GetString(10919);
      this.cbxCountry.Items.Add(comboItem185);

      // Index 188. Text key 10948, 24 above 10924; Tag key 10943.
      ComboItem comboItem186 = new ComboItem();
      comboItem186.Text = StringTable.GetString(10948);
      comboItem186.Tag = StringTable.GetString(10943);
      this.cbxCountry.Items.Add(comboItem186);

      ComboItem comboItem187 = new ComboItem();
      comboItem187.Text = StringTable.GetString(11006);
      comboItem187.Tag = StringTable.GetString(11001);
      this.cbxCountry.Items.Add(comboItem187);

      // Index 190. Text key 11028, 22 above 11006; Tag key 11023.
      ComboItem comboItem188 = new ComboItem();
      comboItem188.Text = StringTable.GetString(11028);
      comboItem188.Tag = StringTable.GetString(11023);
      this.cbxCountry.Items.Add(comboItem188);

      ComboItem comboItem189 = new ComboItem();
      comboItem189.Text = StringTable.GetString(11064);
      comboItem189.Tag = StringTable.GetString(11059);
      this.cbxCountry.Items.Add(comboItem189);

      // Index 192. Text key 11084, 20 above 11064; Tag key 11079.
      ComboItem comboItem190 = new ComboItem();
      comboItem190.Text = StringTable.GetString(11084);
      comboItem190.Tag = StringTable.GetString(11079);
      this.cbxCountry.Items.Add(comboItem190);

      ComboItem comboItem191 = new ComboItem();
      comboItem191.Text = StringTable.GetString(11114);
      comboItem191.Tag = StringTable.GetString(11109);
      this.cbxCountry.Items.Add(comboItem191);

      // Index 194. Text key 11180, 66 above 11114; Tag key 11175.
      ComboItem comboItem192 = new ComboItem();
      comboItem192.Text = StringTable.GetString(11180);
      comboItem192.Tag = StringTable.GetString(11175);
      this.cbxCountry.Items.Add(comboItem192);

      ComboItem comboItem193 = new ComboItem();
      comboItem193.Text = StringTable.GetString(11196);
      comboItem193.Tag = StringTable.GetString(11191);
      this.cbxCountry.Items.Add(comboItem193);

      // Index 196. Text key 11220, 24 above 11196; Tag key 11215.
      ComboItem comboItem194 = new ComboItem();
      comboItem194.Text = StringTable.GetString(11220);
      comboItem194.Tag = StringTable.GetString(11215);
      this.cbxCountry.Items.Add(comboItem194);

      ComboItem comboItem195 = new ComboItem();
      comboItem195.Text = StringTable.GetString(11246);
      comboItem195.Tag = StringTable.GetString(11241);
      this.cbxCountry.Items.Add(comboItem195);

      // Index 198. Text key 11298, 52 above 11246; Tag key 11293.
      ComboItem comboItem196 = new ComboItem();
      comboItem196.Text = StringTable.GetString(11298);
      comboItem196.Tag = StringTable.GetString(11293);
      this.cbxCountry.Items.Add(comboItem196);

      ComboItem comboItem197 = new ComboItem();
      comboItem197.Text = StringTable.GetString(11314);
      comboItem197.Tag = StringTable.GetString(11309);
      this.cbxCountry.Items.Add(comboItem197);

      // Index 200. Text key 11336, 22 above 11314; Tag key 11331.
      ComboItem comboItem198 = new ComboItem();
      comboItem198.Text = StringTable.GetString(11336);
      comboItem198.Tag = StringTable.GetString(11331);
      this.cbxCountry.Items.Add(comboItem198);

      ComboItem comboItem199 = new ComboItem();
      comboItem199.Text = StringTable.GetString(11396);
      comboItem199.Tag = StringTable.GetString(11391);
      this.cbxCountry.Items.Add(comboItem199);

      // Index 202. Text key 11422, 26 above 11396; Tag key 11417.
      ComboItem comboItem200 = new ComboItem();
      comboItem200.Text = StringTable.GetString(11422);
      comboItem200.Tag = StringTable.GetString(11417);
      this.cbxCountry.Items.Add(comboItem200);

      ComboItem comboItem201 = new ComboItem();
      comboItem201.Text = StringTable.GetString(11440);
      comboItem201.Tag = StringTable.GetString(11435);
      this.cbxCountry.Items.Add(comboItem201);

      // Index 204. Text key 11468, 28 above 11440; Tag key 11463.
      ComboItem comboItem202 = new ComboItem();
      comboItem202.Text = StringTable.GetString(11468);
      comboItem202.Tag = StringTable.GetString(11463);
      this.cbxCountry.Items.Add(comboItem202);

      ComboItem comboItem203 = new ComboItem();
      comboItem203.Text = StringTable.GetString(11514);
      comboItem203.Tag = StringTable.GetString(11509);
      this.cbxCountry.Items.Add(comboItem203);

      // Index 206. Text key 11532, 18 above 11514; Tag key 11527.
      ComboItem comboItem204 = new ComboItem();
      comboItem204.Text = StringTable.GetString(11532);
      comboItem204.Tag = StringTable.GetString(11527);
      this.cbxCountry.Items.Add(comboItem204);

      ComboItem comboItem205 = new ComboItem();
      comboItem205.Text = StringTable.GetString(11558);
      comboItem205.Tag = StringTable.GetString(11553);
      this.cbxCountry.Items.Add(comboItem205);

      // Index 208. Text key 11620, 62 above 11558; Tag key 11615.
      ComboItem comboItem206 = new ComboItem();
      comboItem206.Text = StringTable.GetString(11620);
      comboItem206.Tag = StringTable.GetString(11615);
      this.cbxCountry.Items.Add(comboItem206);

      ComboItem comboItem207 = new ComboItem();
      comboItem207.Text = StringTable.GetString(11642);
      comboItem207.Tag = StringTable.GetString(11637);
      this.cbxCountry.Items.Add(comboItem207);

      // Index 210. Text key 11656, 14 above 11642; Tag key 11651 stays between the two.
      ComboItem comboItem208 = new ComboItem();
      comboItem208.Text = StringTable.GetString(11656);
      comboItem208.Tag = StringTable.GetString(11651);
      this.cbxCountry.Items.Add(comboItem208);

      ComboItem comboItem209 = new ComboItem();
      comboItem209.Text = StringTable.GetString(11676);
      comboItem209.Tag = StringTable.GetString(11671);
      this.cbxCountry.Items.Add(comboItem209);

      // Index 212. Text key 11692, 16 above 11676; Tag key 11687.
      ComboItem comboItem210 = new ComboItem();
      comboItem210.Text = StringTable.GetString(11692);
      comboItem210.Tag = StringTable.GetString(11687);
      this.cbxCountry.Items.Add(comboItem210);

      ComboItem comboItem211 = new ComboItem();
      comboItem211.Text = StringTable.GetString(11736);
      comboItem211.Tag = StringTable.GetString(11731);
      this.cbxCountry.Items.Add(comboItem211);

      // Index 214. Text key 11756, 20 above 11736; Tag key 11751.
      ComboItem comboItem212 = new ComboItem();
      comboItem212.Text = StringTable.GetString(11756);
      comboItem212.Tag = StringTable.GetString(11751);
      this.cbxCountry.Items.Add(comboItem212);

      ComboItem comboItem213 = new ComboItem();
      comboItem213.Text = StringTable.GetString(11774);
      comboItem213.Tag = StringTable.GetString(11769);
      this.cbxCountry.Items.Add(comboItem213);

      // Index 216. Text key 11804, 30 above 11774; Tag key 11799.
      ComboItem comboItem214 = new ComboItem();
      comboItem214.Text = StringTable.GetString(11804);
      comboItem214.Tag = StringTable.GetString(11799);
      this.cbxCountry.Items.Add(comboItem214);

      ComboItem comboItem215 = new ComboItem();
      comboItem215.Text = StringTable.GetString(11858);
      comboItem215.Tag = StringTable.GetString(11853);
      this.cbxCountry.Items.Add(comboItem215);

      // Index 218. Text key 11876, 18 above 11858; Tag key 11871.
      ComboItem comboItem216 = new ComboItem();
      comboItem216.Text = StringTable.GetString(11876);
      comboItem216.Tag = StringTable.GetString(11871);
      this.cbxCountry.Items.Add(comboItem216);

      ComboItem comboItem217 = new ComboItem();
      comboItem217.Text = StringTable.GetString(11894);
      comboItem217.Tag = StringTable.GetString(11889);
      this.cbxCountry.Items.Add(comboItem217);

      // Index 220. Text key 11914, 20 above 11894; Tag key 11909.
      ComboItem comboItem218 = new ComboItem();
      comboItem218.Text = StringTable.GetString(11914);
      comboItem218.Tag = StringTable.GetString(11909);
      this.cbxCountry.Items.Add(comboItem218);

      ComboItem comboItem219 = new ComboItem();
      comboItem219.Text = StringTable.GetString(11960);
      comboItem219.Tag = StringTable.GetString(11955);
      this.cbxCountry.Items.Add(comboItem219);

      // Index 222. Text key 11994, 34 above 11960; Tag key 11989.
      ComboItem comboItem220 = new ComboItem();
      comboItem220.Text = StringTable.GetString(11994);
      comboItem220.Tag = StringTable.GetString(11989);
      this.cbxCountry.Items.Add(comboItem220);

      ComboItem comboItem221 = new ComboItem();
      comboItem221.Text = StringTable.GetString(12026);
      comboItem221.Tag = StringTable.GetString(12021);
      this.cbxCountry.Items.Add(comboItem221);

      // Index 224. Text key 12078, 52 above 12026; Tag key 12073.
      ComboItem comboItem222 = new ComboItem();
      comboItem222.Text = StringTable.GetString(12078);
      comboItem222.Tag = StringTable.GetString(12073);
      this.cbxCountry.Items.Add(comboItem222);

      ComboItem comboItem223 = new ComboItem();
      comboItem223.Text = StringTable.GetString(12098);
      comboItem223.Tag = StringTable.GetString(12093);
      this.cbxCountry.Items.Add(comboItem223);

      // Index 226. Text key 12124, 26 above 12098; Tag key 12119.
      ComboItem comboItem224 = new ComboItem();
      comboItem224.Text = StringTable.GetString(12124);
      comboItem224.Tag = StringTable.GetString(12119);
      this.cbxCountry.Items.Add(comboItem224);

      ComboItem comboItem225 = new ComboItem();
      comboItem225.Text = StringTable.GetString(12144);
      comboItem225.Tag = StringTable.GetString(12139);
      this.cbxCountry.Items.Add(comboItem225);

      // Index 228. Text key 12168, 24 above 12144; Tag key 12163.
      ComboItem comboItem226 = new ComboItem();
      comboItem226.Text = StringTable.GetString(12168);
      comboItem226.Tag = StringTable.GetString(12163);
      this.cbxCountry.Items.Add(comboItem226);

      ComboItem comboItem227 = new ComboItem();
      comboItem227.Text = StringTable.GetString(12190);
      comboItem227.Tag = StringTable.GetString(12185);
      this.cbxCountry.Items.Add(comboItem227);

      // Index 230. Text key 12244, 54 above 12190; Tag key 12239.
      ComboItem comboItem228 = new ComboItem();
      comboItem228.Text = StringTable.GetString(12244);
      comboItem228.Tag = StringTable.GetString(12239);
      this.cbxCountry.Items.Add(comboItem228);

      ComboItem comboItem229 = new ComboItem();
      comboItem229.Text = StringTable.GetString(12292);
      comboItem229.Tag = StringTable.GetString(12287);
      this.cbxCountry.Items.Add(comboItem229);

      // Index 232. Text key 12348, 56 above 12292; Tag key 12343.
      ComboItem comboItem230 = new ComboItem();
      comboItem230.Text = StringTable.GetString(12348);
      comboItem230.Tag = StringTable.GetString(12343);
      this.cbxCountry.Items.Add(comboItem230);

      ComboItem comboItem231 = new ComboItem();
      comboItem231.Text = StringTable.GetString(12382);
      comboItem231.Tag = StringTable.GetString(12377);
      this.cbxCountry.Items.Add(comboItem231);

      // Index 234. Text key 12398, 16 above 12382; Tag key 12393.
      ComboItem comboItem232 = new ComboItem();
      comboItem232.Text = StringTable.GetString(12398);
      comboItem232.Tag = StringTable.GetString(12393);
      this.cbxCountry.Items.Add(comboItem232);

      ComboItem comboItem233 = new ComboItem();
      comboItem233.Text = StringTable.GetString(12424);
      comboItem233.Tag = StringTable.GetString(12419);
      this.cbxCountry.Items.Add(comboItem233);

      // Index 236. Text key 12440, 16 above 12424; Tag key 12435.
      ComboItem comboItem234 = new ComboItem();
      comboItem234.Text = StringTable.GetString(12440);
      comboItem234.Tag = StringTable.GetString(12435);
      this.cbxCountry.Items.Add(comboItem234);

      // Index 237, the last entry, which brings the count to 238. Text key 12458 is the highest
      // key read and is 18 above 12440; Tag key 12453. Because every step between Text keys is at
      // least 14 and each Tag key is five below its Text key, all 476 keys read by this method are
      // distinct. An entry added after this one lands at index 238.
      ComboItem comboItem235 = new ComboItem();
      comboItem235.Text = StringTable.GetString(12458);
      comboItem235.Tag = StringTable.GetString(12453);
      // The method ends right after this Add and selects no item, so the box stays blank, as set
      // at the start, until the user or other code picks an entry.
      this.cbxCountry.Items.Add(comboItem235);
    }
  }
}
