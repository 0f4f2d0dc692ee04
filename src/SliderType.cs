// 옵션 슬라이더가 조절하는 소리 종류
public enum SliderType { BGM, SFX }
