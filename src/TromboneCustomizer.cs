/*
 * Runs the trombone customisation window, where sliders edit three materials live: a main colour
 * and finish (sliders 0-4), a second colour (5-9), and a pattern overlay's colour, alpha, finish
 * and tiling (10-16). loadMaterials copies saved values from GlobalVariables.localsave into the
 * sliders and then pushes them onto the materials, while each update or adjust method reads its
 * slider and writes one material property. saveAndExit copies the sliders back into localsave and
 * writes the save; cancelAndExit has the character-select controller reload its own custom
 * materials instead. Both end in hideWindow, which hands tromb_mats to GlobalVariables and
 * animates the window away.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class TromboneCustomizer : MonoBehaviour {

	[SerializeField] GameObject full_window_gameobject, panel_full;
	[SerializeField] GameObject tromb_full, tromb_rotationbody;
	[SerializeField] CharSelectController_new scene_charselect_controller;
	public Slider[] color_sliders = new Slider[6];
	public MeshRenderer tromb_body;
	public Material[] tromb_mats = new Material[2];
	public Color[] tromb_colors = new Color[3];
	public Texture[] tromb_texes = new Texture[11];
	/// <summary>
	/// 0 means no pattern; 1 and up pick tromb_texes[index-1]. Set only by setTexture and saved as
	/// chosen_pattern.
	/// </summary>
	int selected_texture_index = 0;

	public Text[] slider_values = new Text[15];
	[SerializeField] InputField tromb_name_field;
	[SerializeField] GameObject[] texture_buttons;
	[SerializeField] GameObject texture_controls_blocker;
	[SerializeField] SaveIconAnimator save_anim;




	/// <summary>
	/// The trombone and panel slide out together, but only when the 0.25 s panel tween completes
	/// are the looping trombone tweens cancelled and the window deactivated.
	/// </summary>
	public void hideWindow(){
		LeanTween.moveLocal(tromb_full, new Vector3(2.5f,3.5f,5f), 0.2f).setEaseInQuint();
		LeanTween.moveLocalY(panel_full, -1300f, 0.25f).setEaseInQuint().setOnComplete(()=>{
			LeanTween.cancel(tromb_full);
			LeanTween.cancel(tromb_rotationbody);
			full_window_gameobject.SetActive(false);
		});
		// apply materials
		GlobalVariables.custom_material_01 = tromb_mats[0];
		GlobalVariables.custom_material_02 = tromb_mats[1];
		GlobalVariables.custom_material_03 = tromb_mats[2];
		scene_charselect_controller.reApplyCustomTromboneMaterials();

		scene_charselect_controller.crossfadeMusic(false);
	}
	public void showWindow(){
		// Resetting to 1300 above first means the panel always drops in from the top, even if a
		// hide tween left it at -1300.
		panel_full.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f,1300f,0f);
		LeanTween.moveLocalY(panel_full, 0f, 0.25f).setEaseInOutQuint();
		// Clears any hide or pattern squish tween still on the trombone before its scale and
		// position are reset.
		LeanTween.cancel(tromb_full);
		tromb_full.transform.localScale = new Vector3(1f,1f,0.85f);
		tromb_full.transform.localPosition = new Vector3(-1.75f, -4f, 5f);
		LeanTween.moveLocal(tromb_full, new Vector3(0.39f, 0.17f, 5f), 0.25f).setEaseInOutQuint();
		// start spin animation for rotationbody
		LeanTween.cancel(tromb_rotationbody);
		// The body swings from 34 to -10 degrees over 15 s and back, looping until hideWindow's
		// completion callback cancels it.
		tromb_rotationbody.transform.localEulerAngles = new Vector3(0f,0f,34f);
		LeanTween.rotateLocal(tromb_rotationbody,new Vector3(0f,0f,-10f), 15f).setEaseInOutQuad().setLoopPingPong();
	}
	public void saveAndExit(){
		scene_charselect_controller.playSfx(5);
		// save settings, then hide the window
		// first...colors
		GlobalVariables.localsave.chosen_custom_color_r = color_sliders[0].value;
		GlobalVariables.localsave.chosen_custom_color_g = color_sliders[1].value;
		GlobalVariables.localsave.chosen_custom_color_b = color_sliders[2].value;
		GlobalVariables.localsave.chosen_custom_color_met = color_sliders[3].value;
		GlobalVariables.localsave.chosen_custom_color_gloss = color_sliders[4].value;
		GlobalVariables.localsave.chosen_custom_color2_r = color_sliders[5].value;
		GlobalVariables.localsave.chosen_custom_color2_g = color_sliders[6].value;
		GlobalVariables.localsave.chosen_custom_color2_b = color_sliders[7].value;
		GlobalVariables.localsave.chosen_custom_color2_met = color_sliders[8].value;
		GlobalVariables.localsave.chosen_custom_color2_gloss = color_sliders[9].value;
		// The saved pattern is whichever index setTexture last received.
		GlobalVariables.localsave.chosen_pattern = selected_texture_index;
		GlobalVariables.localsave.chosen_pattern_color_r = color_sliders[10].value;
		GlobalVariables.localsave.chosen_pattern_color_g = color_sliders[11].value;
		GlobalVariables.localsave.chosen_pattern_color_b = color_sliders[12].value;
		GlobalVariables.localsave.chosen_pattern_color_a = color_sliders[13].value;
		GlobalVariables.localsave.chosen_pattern_color_met = color_sliders[14].value;
		GlobalVariables.localsave.chosen_pattern_color_gloss = color_sliders[15].value;
		GlobalVariables.localsave.chosen_pattern_color_scale = color_sliders[16].value;
		GlobalVariables.localsave.custom_tromb_name = tromb_name_field.text;
		// show custom info on the character select screen
		scene_charselect_controller.refreshCustomTrombLabel();
		scene_charselect_controller.reApplyCustomTromboneMaterials();
		// save
		save_anim.animateSave();
		// The save is written only after every localsave field above is filled in, so it holds the
		// full new set.
		SaverLoader.updateSavedGame();
		hideWindow();
	}

	public void cancelAndExit(){
		scene_charselect_controller.playSfx(4);
		// cancel, and load the previous custom mats
		scene_charselect_controller.loadCustomMats();
		scene_charselect_controller.reApplyCustomTromboneMaterials();
		hideWindow();
	}

	/// <summary>
	/// Setting slider.value fires a slider's change event only when the value differs, so the
	/// explicit update calls after the assignments make sure every material property is refreshed
	/// even when a slider already held the saved value.
	/// </summary>
	public void loadMaterials(){
		// load material settings from the save file, and apply the texture to the material (so it looks right)
		color_sliders[0].value = GlobalVariables.localsave.chosen_custom_color_r;
		color_sliders[1].value = GlobalVariables.localsave.chosen_custom_color_g;
		color_sliders[2].value = GlobalVariables.localsave.chosen_custom_color_b;
		color_sliders[3].value = GlobalVariables.localsave.chosen_custom_color_met;
		color_sliders[4].value = GlobalVariables.localsave.chosen_custom_color_gloss;
		color_sliders[5].value = GlobalVariables.localsave.chosen_custom_color2_r;
		color_sliders[6].value = GlobalVariables.localsave.chosen_custom_color2_g;
		color_sliders[7].value = GlobalVariables.localsave.chosen_custom_color2_b;
		color_sliders[8].value = GlobalVariables.localsave.chosen_custom_color2_met;
		color_sliders[9].value = GlobalVariables.localsave.chosen_custom_color2_gloss;
		// The pattern is set between the second colour and the pattern colour sliders, so the
		// pattern buttons and blocker are already updated before the pattern colour is applied.
		setTexture(GlobalVariables.localsave.chosen_pattern);
		color_sliders[10].value = GlobalVariables.localsave.chosen_pattern_color_r;
		color_sliders[11].value = GlobalVariables.localsave.chosen_pattern_color_g;
		color_sliders[12].value = GlobalVariables.localsave.chosen_pattern_color_b;
		color_sliders[13].value = GlobalVariables.localsave.chosen_pattern_color_a;
		color_sliders[14].value = GlobalVariables.localsave.chosen_pattern_color_met;
		color_sliders[15].value = GlobalVariables.localsave.chosen_pattern_color_gloss;
		color_sliders[16].value = GlobalVariables.localsave.chosen_pattern_color_scale;
		// Each updateColor call writes one channel, so all three channels (four for the pattern,
		// with alpha) are needed to rebuild each colour from its sliders.
		updateColor1(0);
		updateColor1(1);
		updateColor1(2);
		adjustMetallic1();
		adjustSmoothness1();
		updateColor2(0);
		updateColor2(1);
		updateColor2(2);
		adjustMetallic2();
		adjustSmoothness2();
		updateColor3(0);
		updateColor3(1);
		updateColor3(2);
		updateColor3(3);
		adjustMetallic3();
		adjustSmoothness3();
		updateTextureTiling();
		tromb_name_field.text = GlobalVariables.localsave.custom_tromb_name;
	}

	/// <summary>
	/// Sliders run in hundredths here: a slider value of 50 gives the shader 0.5.
	/// </summary>
	public void adjustMetallic1(){
		tromb_mats[0].SetFloat("_Metallic", color_sliders[3].value*0.01f);
	}
	public void adjustSmoothness1(){
		tromb_mats[0].SetFloat("_Glossiness", color_sliders[4].value*0.01f);
	}
	public void adjustMetallic2(){
		tromb_mats[1].SetFloat("_Metallic", color_sliders[8].value*0.01f);
	}
	public void adjustSmoothness2(){
		tromb_mats[1].SetFloat("_Glossiness", color_sliders[9].value*0.01f);
	}
	public void adjustMetallic3(){
		tromb_mats[2].SetFloat("_Metallic", color_sliders[14].value*0.01f);
	}
	public void adjustSmoothness3(){
		tromb_mats[2].SetFloat("_Glossiness", color_sliders[15].value*0.01f);
	}

	/// <summary>
	/// Starts from the cached colour so only the chosen channel changes; index 1 with slider 1 at
	/// 40 sets green to 0.4 and keeps the stored red and blue. An index outside 0-2 changes nothing
	/// but still reapplies the colour.
	/// </summary>
	public void updateColor1(int color_index){
		// basically, we just use this one function for all 3 color sliders
		Color tempC = tromb_colors[0];
		if(color_index==0){
			tempC.r = color_sliders[0].value*0.01f;
		}
		else if(color_index==1){
			tempC.g = color_sliders[1].value*0.01f;
		}
		else if(color_index==2){
			tempC.b = color_sliders[2].value*0.01f;
		}
		tromb_colors[0] = tempC;
		setMatColor(0);
	}

	public void updateTextureTiling(){
		// Tiling uses the raw slider value on both axes with no 0.01 scale, so a value of 3
		// repeats the pattern three times each way.
		tromb_mats[2].mainTextureScale = new Vector2(color_sliders[16].value, color_sliders[16].value);
	}

	/// <summary>
	/// Same single-channel update for the second material, reading sliders 5-7.
	/// </summary>
	public void updateColor2(int color_index){
		// basically, we just use this one function for all 3 color sliders
		Color tempC = tromb_colors[1];
		if(color_index==0){
			tempC.r = color_sliders[5].value*0.01f;
		}
		else if(color_index==1){
			tempC.g = color_sliders[6].value*0.01f;
		}
		else if(color_index==2){
			tempC.b = color_sliders[7].value*0.01f;
		}
		tromb_colors[1] = tempC;
		setMatColor(1);
	}

	/// <summary>
	/// The chosen button is marked by activating its third child and hiding that child on every
	/// other button.
	/// </summary>
	public void setTexture(int tex_index){
		selected_texture_index = tex_index;
		// first, deselect others
		for(int i = 0; i < texture_buttons.Length; i++){
			if(i != tex_index){
				texture_buttons[i].transform.GetChild(2).gameObject.SetActive(false);
			}
			else{
				// An already-marked pattern returns here, before the blocker and materials are
				// touched, so reselecting plays no sound or animation.
				if(texture_buttons[i].transform.GetChild(2).gameObject.activeSelf){
					// we clicked the same pattern dude
					return;
				}
				// actually, play a sfx
				scene_charselect_controller.playSfx(0);
				// play tiny squish animation
				LeanTween.cancel(tromb_full);
				// The whole trombone squishes to 0.85 and overshoots back out to its normal
				// 1,1,0.85 scale as feedback for a new pattern.
				tromb_full.transform.localScale = new Vector3(0.85f, 0.85f, 0.65f);
				LeanTween.scale(tromb_full, new Vector3(1f,1f,0.85f), 0.25f).setEaseOutBack();
				// transition
				texture_buttons[i].transform.localScale = new Vector3(1f,1.5f,1f);
				LeanTween.scaleY(texture_buttons[i], 1f, 0.11f).setEaseOutQuint();
				texture_buttons[i].transform.GetChild(2).gameObject.SetActive(true);
			}
		}
		// Pattern 0 has no texture, so the blocker grows to full height over the pattern controls;
		// any other pattern shrinks it to 0.001. The scale checks skip the tween when it is
		// already at that end.
		if(tex_index == 0){
			// if we don't have a texture, block off the colors panel in some way
			if(texture_controls_blocker.transform.localScale.y < 1f){
				LeanTween.scaleY(texture_controls_blocker, 1f, 0.15f).setEaseInOutQuart();
			}
		}
		else{
			if(texture_controls_blocker.transform.localScale.y > 0.001f){
				LeanTween.scaleY(texture_controls_blocker, 0.001f, 0.15f).setEaseInOutQuart();
			}
		}
		// update texture?
		if(tex_index == 0){
			// no texture
			tromb_body.materials = new Material[]{tromb_mats[0], null};
		}
		else{
			// Buttons are offset by one from tromb_texes because index 0 is the no-pattern choice,
			// so pattern 3 uses tromb_texes[2]; the pattern material then becomes the body's
			// second material slot.
			tromb_mats[2].SetTexture("_MainTex", tromb_texes[tex_index-1]);
			tromb_body.materials = new Material[]{tromb_mats[0], tromb_mats[2]};
		}
	}

	/// <summary>
	/// Like updateColor1 but for the pattern material, and index 3 also sets alpha from slider 13,
	/// which controls the overlay's opacity.
	/// </summary>
	public void updateColor3(int color_index){
		// basically, we just use this one function for all 4 color sliders
		Color tempC = tromb_colors[2];
		if(color_index==0){
			tempC.r = color_sliders[10].value*0.01f;
		}
		else if(color_index==1){
			tempC.g = color_sliders[11].value*0.01f;
		}
		else if(color_index==2){
			tempC.b = color_sliders[12].value*0.01f;
		}
		else if(color_index==3){
			tempC.a = color_sliders[13].value*0.01f;
		}
		tromb_colors[2] = tempC;
		setMatColor(2);
	}

	/// <summary>
	/// tromb_colors holds each working colour between single-channel edits; this copies one of them
	/// onto its material.
	/// </summary>
	void setMatColor(int mat_index){
		tromb_mats[mat_index].color = tromb_colors[mat_index];
	}

}
