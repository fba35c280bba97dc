using UnityEngine;

/// <summary>
/// Test key that pauses the game for screenshots.
/// </summary>
public class CaptureHelper : MonoBehaviour
{

    void Update()
    {
        //이 코드는 "CaptureHelper.cs" 스크립트의 Update 함수로, "f" 키를 눌렀을 때 시간을 멈추는 역할을 합니다
        //Input.GetKeyDown 함수를 사용하여 "f" 키가 눌렸는지 확인하고, 눌렸을 경우 Time.timeScale을 0으로 설정하여 게임을 일시 정지합니다
        if (Input.GetKeyDown(KeyCode.F))
        {
            // Nothing here resets timeScale.
            Time.timeScale = 0;
        }
    }
}
