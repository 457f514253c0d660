<?xml version="1.0" encoding="utf-8"?>
<!-- Replaces each placeholder of a flattened part (w:customXml of urn:lanraVik.zenveza.com) by its
     result; everything else is copied. Every template passes on the data context ($ctx, a node-set)
     and its 1-based position ($pos); queries run through the extension object. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:w="http://schemas.openxmlformats.org/wordprocessingml/2006/main"
    xmlns:ext="urn:lanravik.api.xsltextensions" exclude-result-prefixes="ext">

  <xsl:param name="data"/>

  <xsl:template match="/">
    <xsl:apply-templates>
      <xsl:with-param name="ctx" select="$data"/>
      <xsl:with-param name="pos" select="1"/>
    </xsl:apply-templates>
  </xsl:template>

  <xsl:template match="node()">
    <xsl:param name="ctx"/>
    <xsl:param name="pos"/>
    <xsl:copy>
      <xsl:copy-of select="@*"/>
      <xsl:apply-templates>
        <xsl:with-param name="ctx" select="$ctx"/>
        <xsl:with-param name="pos" select="$pos"/>
      </xsl:apply-templates>
    </xsl:copy>
  </xsl:template>

  <!-- the properties of a placeholder are never output -->
  <xsl:template match="w:customXml[@w:uri='urn:lanraVik.zenveza.com']/w:customXmlPr"/>

  <!-- the formatted value as one run with the first run's formatting, in a paragraph (and cell) when
       the placeholder held paragraphs (or cells) -->
  <xsl:template match="w:customXml[@w:uri='urn:lanraVik.zenveza.com'][@w:element='ValueOf']">
    <xsl:param name="ctx"/>
    <xsl:param name="pos"/>
    <xsl:variable name="a" select="w:customXmlPr/w:attr"/>
    <xsl:variable name="r">
      <w:r>
        <w:rPr>
          <xsl:copy-of select="(.//w:r)[1]/w:rPr/*[not(self::w:rStyle[@w:val='PlaceholderText'])]"/>
        </w:rPr>
        <w:t xml:space="preserve"><xsl:value-of select="ext:FormatString(string(ext:Evaluate($ctx, $pos, string($a[@w:name='path']/@w:val), string($a[@w:name='simplePath']/@w:val), string($a[@w:name='label']/@w:val), 'ValueOf')), string($a[@w:name='formatType']/@w:val), string($a[@w:name='formatString']/@w:val))"/></w:t>
      </w:r>
    </xsl:variable>
    <xsl:choose>
      <xsl:when test="w:p">
        <w:p>
          <xsl:copy-of select="w:p[1]/w:pPr"/>
          <xsl:copy-of select="$r"/>
        </w:p>
      </xsl:when>
      <xsl:when test="w:tc">
        <w:tc>
          <xsl:copy-of select="w:tc[1]/w:tcPr"/>
          <w:p>
            <xsl:copy-of select="w:tc[1]/w:p[1]/w:pPr"/>
            <xsl:copy-of select="$r"/>
          </w:p>
        </w:tc>
      </xsl:when>
      <xsl:otherwise>
        <xsl:copy-of select="$r"/>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <!-- the content once per selected node, optionally sorted -->
  <xsl:template match="w:customXml[@w:uri='urn:lanraVik.zenveza.com'][@w:element='ForEach']">
    <xsl:param name="ctx"/>
    <xsl:param name="pos"/>
    <xsl:variable name="a" select="w:customXmlPr/w:attr"/>
    <xsl:variable name="c" select="node()"/>
    <xsl:variable name="label" select="string($a[@w:name='label']/@w:val)"/>
    <xsl:variable name="nodes" select="ext:Select($ctx, $pos, string($a[@w:name='path']/@w:val), string($a[@w:name='simplePath']/@w:val), $label, 'ForEach')"/>
    <xsl:variable name="s" select="string($a[@w:name='sortSelect']/@w:val)"/>
    <xsl:variable name="o" select="string($a[@w:name='sortOrder']/@w:val)"/>
    <xsl:variable name="t" select="string($a[@w:name='sortDataType']/@w:val)"/>
    <xsl:variable name="k" select="string($a[@w:name='sortCaseOrder']/@w:val)"/>
    <xsl:choose>
      <xsl:when test="$s">
        <xsl:for-each select="$nodes">
          <xsl:sort select="ext:Evaluate(., position(), $s, string($a[@w:name='sortSelectSimplePath']/@w:val), $label, 'ForEach')"
              order="{$o}{substring('ascending', 1 + 9 * boolean($o))}" data-type="{$t}{substring('text', 1 + 4 * boolean($t))}"
              case-order="{$k}{substring('upper-first', 1 + 11 * boolean($k))}"/>
          <xsl:apply-templates select="$c">
            <xsl:with-param name="ctx" select="."/>
            <xsl:with-param name="pos" select="position()"/>
          </xsl:apply-templates>
        </xsl:for-each>
      </xsl:when>
      <xsl:otherwise>
        <xsl:for-each select="$nodes">
          <xsl:apply-templates select="$c">
            <xsl:with-param name="ctx" select="."/>
            <xsl:with-param name="pos" select="position()"/>
          </xsl:apply-templates>
        </xsl:for-each>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <!-- the content when the query's value is true -->
  <xsl:template match="w:customXml[@w:uri='urn:lanraVik.zenveza.com'][@w:element='If']">
    <xsl:param name="ctx"/>
    <xsl:param name="pos"/>
    <xsl:variable name="a" select="w:customXmlPr/w:attr"/>
    <xsl:if test="boolean(ext:Evaluate($ctx, $pos, string($a[@w:name='path']/@w:val), string($a[@w:name='simplePath']/@w:val), string($a[@w:name='label']/@w:val), 'If'))">
      <xsl:apply-templates>
        <xsl:with-param name="ctx" select="$ctx"/>
        <xsl:with-param name="pos" select="$pos"/>
      </xsl:apply-templates>
    </xsl:if>
  </xsl:template>

  <!-- the content with the first selected node as context -->
  <xsl:template match="w:customXml[@w:uri='urn:lanraVik.zenveza.com'][@w:element='UseContext']">
    <xsl:param name="ctx"/>
    <xsl:param name="pos"/>
    <xsl:variable name="a" select="w:customXmlPr/w:attr"/>
    <xsl:apply-templates>
      <xsl:with-param name="ctx" select="ext:Select($ctx, $pos, string($a[@w:name='path']/@w:val), string($a[@w:name='simplePath']/@w:val), string($a[@w:name='label']/@w:val), 'UseContext')[1]"/>
      <xsl:with-param name="pos" select="1"/>
    </xsl:apply-templates>
  </xsl:template>

  <!-- the picture from a fixed address (a non-empty uri), else from an address the query gives (a
       non-empty uriPath), else from the base64 data the query gives (path) -->
  <xsl:template match="w:customXml[@w:uri='urn:lanraVik.zenveza.com'][@w:element='ImageOf']">
    <xsl:param name="ctx"/>
    <xsl:param name="pos"/>
    <xsl:variable name="a" select="w:customXmlPr/w:attr"/>
    <xsl:variable name="sp" select="string($a[@w:name='simplePath']/@w:val)"/>
    <xsl:variable name="label" select="string($a[@w:name='label']/@w:val)"/>
    <xsl:variable name="lw" select="concat($a[@w:name='lockW']/@w:val, substring('1', 1 + count($a[@w:name='lockW'])))"/>
    <xsl:variable name="lh" select="concat($a[@w:name='lockH']/@w:val, substring('1', 1 + count($a[@w:name='lockH'])))"/>
    <xsl:choose>
      <xsl:when test="$a[@w:name='uri']/@w:val != ''">
        <xsl:apply-templates select="ext:ReplaceDrawingBlipWithUri(., string($a[@w:name='uri']/@w:val), $lw, $lh)/node()">
          <xsl:with-param name="ctx" select="$ctx"/>
          <xsl:with-param name="pos" select="$pos"/>
        </xsl:apply-templates>
      </xsl:when>
      <xsl:when test="$a[@w:name='uriPath']/@w:val != ''">
        <xsl:apply-templates select="ext:ReplaceDrawingBlipWithUri(., string(ext:Evaluate($ctx, $pos, string($a[@w:name='uriPath']/@w:val), $sp, $label, 'ImageOf')), $lw, $lh)/node()">
          <xsl:with-param name="ctx" select="$ctx"/>
          <xsl:with-param name="pos" select="$pos"/>
        </xsl:apply-templates>
      </xsl:when>
      <xsl:otherwise>
        <xsl:apply-templates select="ext:ReplaceDrawingBlipWithBase64Stream(., string(ext:Evaluate($ctx, $pos, string($a[@w:name='path']/@w:val), $sp, $label, 'ImageOf')), $lw, $lh)/node()">
          <xsl:with-param name="ctx" select="$ctx"/>
          <xsl:with-param name="pos" select="$pos"/>
        </xsl:apply-templates>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <!-- the picture replaced by a barcode of the query's value -->
  <xsl:template match="w:customXml[@w:uri='urn:lanraVik.zenveza.com'][@w:element='BarcodeOf']">
    <xsl:param name="ctx"/>
    <xsl:param name="pos"/>
    <xsl:variable name="a" select="w:customXmlPr/w:attr"/>
    <xsl:apply-templates select="ext:ReplaceDrawingBlipWithBarcode(., string(ext:Evaluate($ctx, $pos, string($a[@w:name='path']/@w:val), string($a[@w:name='simplePath']/@w:val), string($a[@w:name='label']/@w:val), 'BarcodeOf')), string($a[@w:name='format']/@w:val), string($a[@w:name='padLeftChar']/@w:val), string($a[@w:name='padLeftMaxLength']/@w:val), string($a[@w:name='defaultValue']/@w:val))/node()">
      <xsl:with-param name="ctx" select="$ctx"/>
      <xsl:with-param name="pos" select="$pos"/>
    </xsl:apply-templates>
  </xsl:template>

  <!-- other placeholder types: logged, content kept -->
  <xsl:template match="w:customXml[@w:uri='urn:lanraVik.zenveza.com']" priority="0">
    <xsl:param name="ctx"/>
    <xsl:param name="pos"/>
    <xsl:value-of select="ext:LogError($ctx, $pos, string(w:customXmlPr/w:attr[@w:name='label']/@w:val), string(@w:element), 'Unsupported placeholder type')"/>
    <xsl:apply-templates>
      <xsl:with-param name="ctx" select="$ctx"/>
      <xsl:with-param name="pos" select="$pos"/>
    </xsl:apply-templates>
  </xsl:template>
</xsl:stylesheet>
