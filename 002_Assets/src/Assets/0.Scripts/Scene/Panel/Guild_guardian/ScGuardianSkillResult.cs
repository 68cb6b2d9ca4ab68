// 수호신 능력 계승 결과 (Rcrewskillswap): 카드 능력 계승 결과 화면과 같다
public class ScGuardianSkillResult : ScSkillSwapResult
{
}
