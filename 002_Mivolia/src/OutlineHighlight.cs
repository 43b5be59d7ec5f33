/*
 * Swaps shaders on this object's and its children's renderer materials to show outlines. Start
 * records the shader to replace: the material's current one, or the one named by
 * current_shader_name. It also finds the outline shader. BaseOutlineOn and NewOutlineOn move
 * matching materials to the outline shader with the base or new colour and width. OriginalShaderOn
 * moves them back. InspectionItem calls one of these every frame.
 */
using UnityEngine;

public class OutlineHighlight : MonoBehaviour {

	private Shader targetShader;
	public string new_shader_name = "Outlined/Specular Outline";
	public string current_shader_name = string.Empty;
	private Shader difShader;
	public float outline_size = 0.003f;
	public Color base_color = new Color(0.0f, 1.0f, 1.0f, 0.1f);
	public float new_outline_size = 0.004f;
	public Color new_color = new Color(1.0f, 0.92f, 0.016f, 0.1f);
	private Color original_color;
	public Component[] outLiner;
	public bool is_transparent = false;
	
	void Start () {
		targetShader = Shader.Find(new_shader_name);
		// With no shader name, the original colour is read from the material; otherwise a fixed
		// grey is used, at alpha 0.1 if is_transparent.
		if(current_shader_name == string.Empty) {
			difShader = renderer.material.shader;
			original_color = renderer.material.color;
		}
		else {
			difShader = Shader.Find(current_shader_name);
			if(!is_transparent) {
				original_color = new Color(0.8f, 0.8f, 0.8f, 1.0f);
			}
			else {
				original_color = new Color(0.8f, 0.8f, 0.8f, 0.1f);
			}
		}
		// Includes this object's own renderer as well as those of its children.
		outLiner = GetComponentsInChildren<Renderer>();
	}
	
	public void BaseOutlineOn() {
		if(outLiner.Length != 0) {
			for (int i=0; i<outLiner.Length;i++) {
				// renderer.materials yields this renderer's own material instances, so shared
				// materials on other objects are untouched.
				foreach (Material m in outLiner[i].renderer.materials) // for each material on the gameObject
				{
					if (m.shader == difShader) // if a match, re-assign shader
					{
						m.shader = targetShader;
						m.SetColor ("_Color",base_color);
						m.SetColor ("_OutlineColor",base_color);
						m.SetFloat ("_Outline",outline_size);
					}
					else if (m.shader == targetShader)
					{
						m.SetColor ("_Color",base_color);
						m.SetColor ("_OutlineColor",base_color);
						m.SetFloat ("_Outline",outline_size);
					}
				}
			}
		}
	}
	
	public void NewOutlineOn() {
		if(outLiner.Length != 0) {
			for (int i=0; i<outLiner.Length;i++) {
				foreach (Material m in outLiner[i].renderer.materials) // for each material on the gameObject
				{
					if (m.shader == difShader) // if a match, re-assign shader
					{
						m.shader = targetShader;
						m.SetColor ("_Color",new_color);
						m.SetColor ("_OutlineColor",new_color);
						m.SetFloat ("_Outline",new_outline_size);
					}
					else if (m.shader == targetShader)
					{
						m.SetColor ("_Color",new_color);
						m.SetColor ("_OutlineColor",new_color);
						m.SetFloat ("_Outline",new_outline_size);
					}
				}
			}
		}
	}
	
	public void OriginalShaderOn() {
		if(outLiner.Length != 0) {
			for (int i=0; i<outLiner.Length;i++) {
				foreach (Material m in outLiner[i].renderer.materials) // for each material on the gameObject
				{
					// Only outlined materials are reverted, and only _Color is restored; materials
					// with any other shader are left alone.
					if (m.shader == targetShader) // if a match, re-assign shader
					{
						m.shader = difShader;
						m.SetColor ("_Color", original_color);
					}
				}
			}
		}
	}
}
