/*
 * Moves the object down through its CharacterController each frame until it hits an object tagged
 * myGND or three seconds pass, then disables this component.
 */
using UnityEngine;

public class FallingDown : MonoBehaviour {
    CharacterController controller;
    //落下フラグ
    bool fallDown = true;
    //自動停止までの残り時間（秒）
    float timer = 3f;

    //------------イベント関数-----------
    void Start(){
        //キャラクターコントローラの登録
        controller = GetComponent<CharacterController>();
    }

    void Update(){
        timer -= Time.deltaTime;
        //変数fallDownが，trueだったら，下向きの速度が追加される。
        if(fallDown){
            // SimpleMove applies gravity itself, so the object keeps falling while this runs.
            controller.SimpleMove(new Vector3(0,-0.50f,0));    
        }else if(fallDown==false){
             GetComponent<FallingDown>().enabled = false;
        }

        if(timer <= 0f){
            GetComponent<FallingDown>().enabled = false;
        }
    }

    //---------コールバック-----------
    void OnControllerColliderHit(ControllerColliderHit hit){
        //指定したタグ（myGND)
        if( hit.gameObject.tag =="myGND"){
            // Takes effect on the next Update, which then disables the component.
            fallDown = false;
        }
    }

    


}
