<?xml version="1.0" encoding="utf-8"?>
<!-- Turns each content control (w:sdt) that has a control info in $ccData into custom XML markup:
     w:customXml (w:uri urn:lanraVik.zenveza.com, w:element = the control's type) holding one
     w:attr per property and the control's content. Everything else is copied as it is. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:w="http://schemas.openxmlformats.org/wordprocessingml/2006/main"
    xmlns:c="urn:lanraVik.zenveza.com" exclude-result-prefixes="c">

  <xsl:param name="ccData"/>

  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>

  <xsl:template match="w:sdt">
    <!-- Word writes the id as a signed 32-bit number; control infos keep it unsigned -->
    <xsl:variable name="id" select="number(w:sdtPr/w:id/@w:val)"/>
    <xsl:variable name="ci" select="$ccData/descendant-or-self::c:ControlInfo[@id = $id + 4294967296 * ($id &lt; 0)][1]"/>
    <xsl:choose>
      <xsl:when test="$ci">
        <w:customXml w:uri="urn:lanraVik.zenveza.com" w:element="{$ci/@type}">
          <w:customXmlPr>
            <xsl:for-each select="$ci/@*[local-name() != 'type']">
              <w:attr w:name="{local-name()}" w:val="{.}"/>
            </xsl:for-each>
          </w:customXmlPr>
          <xsl:apply-templates select="w:sdtContent/node()"/>
        </w:customXml>
      </xsl:when>
      <xsl:otherwise>
        <xsl:copy>
          <xsl:apply-templates select="@*|node()"/>
        </xsl:copy>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
