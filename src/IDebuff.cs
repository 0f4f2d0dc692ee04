/// <summary>
/// A debuff that acts every frame on its target's stats (BuffManager.DotDebuff).
/// </summary>
public interface IDebuff
{
    void Tick(StatData target);
}

// DoT: 지속 피해형, Burst: 폭발형(발동 중에는 게이지가 쌓이지 않음)
public enum DebuffType { DoT, Burst }
